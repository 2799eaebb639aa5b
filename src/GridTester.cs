/*
 * On start, switches the assigned UIGrid, or one on this object when none is assigned, to
 * cell-snap arrangement.
 */
using TouchScript.Gestures;
using UnityEngine;

public class GridTester : MonoBehaviour
{
	public UIGrid grid;
	private UIDragDropItem item;
	private TapGesture gesture;

	private void Start()
	{
		if (this.grid == null)
		{
			this.grid = base.GetComponent<UIGrid>();
		}
		this.grid.arrangement = UIGrid.Arrangement.CellSnap;
	}

	private void Update()
	{
	}
}
