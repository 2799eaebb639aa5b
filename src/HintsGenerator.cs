/*
 * Builds hint steps in the editor. GenerateSteps walks each Location under the object tagged
 * LocationsManager and gives it a child group. The group holds copies of the back, left and right
 * buttons and one stepPrefab copy per InteractableObject. When a copy has an EllipseEffect, its
 * route is fitted around the object's PolygonCollider2D: the collider points go into a temporary
 * container held in newEllipseGO, which is rotated to find the tightest box, and an ellipse is
 * laid over that box and moved back into place. Generated and fitted points are clamped to x in
 * [-630, 630] and y in [-350, 350].
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class HintsGenerator : MonoBehaviour
{
    /// <summary>
    /// Cloned once per interactable object and once per additional collider. GenerateSteps reads a
    /// HintStep on its root, and an EllipseEffect in its children receives the route.
    /// </summary>
    public GameObject stepPrefab;

    /// <summary>
    /// Number of angular steps over a full turn of the generated ellipse; GenerateEllipsePoints
    /// turns it into the point count.
    /// </summary>
    [Range(1, 999)]
    public float resolution;

    /// <summary>
    /// Step in degrees for the rotation search; smaller values try more angles and cost more bound
    /// checks.
    /// </summary>
    [Range(0.01f, 1f)]
    public float boundsAccuracy = 0.5f;

    [Range(0f, 9f)]
    public float distanceTrashold;

    [Space(22)]
    public HintStep backButton, leftButton, rightButton;

    [Space(33)]
    public List<Collider2D> additionalColliders;

    Collider2D thisCollider;
    Bounds thisColliderBounds;

    GameObject newEllipseGO;
    float width, height;

    [ContextMenu("GenerateSteps")]
    public void GenerateSteps()
    {
        // The true argument includes inactive locations, so hidden locations also get step groups.
        Location[] locations = GameObject.FindGameObjectWithTag("LocationsManager").GetComponentsInChildren<Location>(true);

        GameObject stepGO, hintStepGO;
        foreach (var location in locations)
        {
            hintStepGO = NGUITools.AddChild(gameObject);
            hintStepGO.name = location.name;

            NGUITools.AddChild(hintStepGO, backButton.gameObject).GetComponent<HintStep>().Location = location;
            NGUITools.AddChild(hintStepGO, leftButton.gameObject).GetComponent<HintStep>().Location = location;
            NGUITools.AddChild(hintStepGO, rightButton.gameObject).GetComponent<HintStep>().Location = location;

            // Inactive interactables are included too, and each step copies the object's
            // RequaredItem so the hint knows what must be used there.
            foreach (var item in location.GetComponentsInChildren<InteractableObject>(true))
            {
                stepGO = NGUITools.AddChild(hintStepGO, stepPrefab);
                stepGO.name = item.name;
                stepGO.GetComponent<HintStep>().Location = location;
                stepGO.GetComponent<HintStep>().requaredItem = item.RequaredItem;

                // The returned points are already parented under the EllipseEffect's transform;
                // only their transforms are stored as routePoints.
                if (stepGO.GetComponentInChildren<EllipseEffect>() != null)
                {
                    stepGO.GetComponentInChildren<EllipseEffect>().routePoints = GenerateEllipsePointsFromPolygonCollider(item.GetComponent<PolygonCollider2D>(), stepGO.GetComponentInChildren<EllipseEffect>().transform)
                    .Select(go => { return go.transform; }).ToList();
                }
            }
        }
    }

    [ContextMenu("FitEllipses")]
    public void FitEllipses()
    {
        // Without an includeInactive flag, only active EllipseEffects are found. Each axis is
        // clamped on its own, in local space, so a point outside slides to the nearest edge.
        // Example: (700, -400) becomes (630, -350).
        EllipseEffect[] ellipseEffects = GameObject.FindGameObjectWithTag("HintsManager").GetComponentsInChildren<EllipseEffect>();
        foreach (var ellipse in ellipseEffects)
        {
            ellipse.routePoints.ForEach(point =>
            {
                if (point.localPosition.x < -630)
                {
                    point.localPosition = new Vector3(-630, point.localPosition.y, point.localPosition.z);
                }
                else if (point.localPosition.x > 630)
                {
                    point.localPosition = new Vector3(630, point.localPosition.y, point.localPosition.z);
                }

                if (point.localPosition.y < -350)
                {
                    point.localPosition = new Vector3(point.localPosition.x, -350, point.localPosition.z);
                }
                else if (point.localPosition.y > 350)
                {
                    point.localPosition = new Vector3(point.localPosition.x, 350, point.localPosition.z);
                }
            });
        }
    }

    public GameObject[] GenerateEllipsePointsFromPolygonCollider(PolygonCollider2D source, Transform parentMain)
    {
        // A new container is made for each call, and the collider points become its children, so
        // rotating the container rotates them all together about the world origin.
        newEllipseGO = new GameObject("TempEllipsePointsContainer");

        List<GameObject> boundsPoints = new List<GameObject>();

        // Calculate Polygon Center in Unity Units
        for (int i = 0; i < source.pathCount; i++)
        {
            // Path points are taken in the collider's local space and written as world positions
            // after dividing by 360; the collider's own transform is not applied.
            source.GetPath(i).ToList().ForEach(point =>
            {
                boundsPoints.Add(NGUITools.AddChild(newEllipseGO));
                boundsPoints[boundsPoints.Count - 1].transform.position = point / 360;
                boundsPoints[boundsPoints.Count - 1].name = "BoundPoint";
            });
        }

        // Moving the box center onto the origin makes the container's rotation pivot about the
        // middle of the shape.
        Vector2 startCenter = GetCenter(boundsPoints.Select(go => (Vector2)go.transform.position).ToArray());
        boundsPoints.ForEach(go => { go.transform.position -= (Vector3)startCenter; });

        float newArea;
        float bestAngle = 0f;
        float boundsWidth;

        // The unrotated box is the starting best, so bestAngle stays 0 unless some angle gives a
        // strictly smaller area.
        float bestArea = BoundSquare(boundsPoints.Select(go => go.transform).ToArray());
        float bestHeight = BoundsSize(boundsPoints.Select(go => (Vector2)go.transform.position).ToArray()).y;

        // Tries rotations from 0 to 90 degrees in boundsAccuracy steps and keeps the one with the
        // smallest axis-aligned box. Example: 0.5 gives 181 tries.
        for (float angle = 0; angle <= 90; angle += boundsAccuracy)
        {
            newEllipseGO.transform.localEulerAngles = new Vector3(0, 0, angle);

            newArea = BoundSquare(boundsPoints.Select(go => go.transform).ToArray());

            if (newArea < bestArea)
            {
                bestArea = newArea;
                bestAngle = angle;
            }
        }
        // The loop leaves the container at its last tried angle, so the winning angle must be set
        // again before measuring.
        newEllipseGO.transform.localEulerAngles = new Vector3(0, 0, bestAngle);
        // Rotating shifts the box center off the origin, so the points are recentered once more;
        // this offset is in world axes of the rotated state.
        Vector2 newCenter = GetCenter(boundsPoints.Select(go => (Vector2)go.transform.position).ToArray());
        boundsPoints.ForEach(go => { go.transform.position -= (Vector3)newCenter; });

        // In the rotated state the world-axis box is the tight box, so this gives its true width
        // and height.
        Vector2 boundsSize = BoundsSize(boundsPoints.Select(go => (Vector2)go.transform.position).ToArray());

        // Semi-axes are 0.55 of the box sides, just over half, so the ellipse runs slightly
        // outside the shape. Example: a 2 by 1 box gives semi-axes 1.1 and 0.55.
        GameObject[] pointsGO = GenerateEllipsePoints(
            boundsSize.x * 0.55f,
            boundsSize.y * 0.55f,
            resolution,
            newEllipseGO.transform
        );

        // The recentering offset was taken in the rotated frame, so it is turned back with the
        // container before it is added; the start offset is in world axes already.
        newCenter = newEllipseGO.transform.InverseTransformPoint(newCenter);
        // The ellipse points are children of the container, so zeroing its rotation turns them
        // back by bestAngle to match the shape's original orientation.
        newEllipseGO.transform.eulerAngles = Vector3.zero;
        pointsGO.ToList().ForEach(obj =>
        {
            obj.transform.position += (Vector3)newCenter;
            obj.transform.position += (Vector3)startCenter;
            // Rotation is zeroed before reparenting, and setting parent keeps world position, so
            // each point stays where it was placed.
            obj.transform.eulerAngles = Vector3.zero;
            obj.transform.parent = parentMain;
            obj.name = "EllipsePoint";
        });

        return pointsGO;

    }

    /// <summary>
    /// Here width and height are semi-axes. Points are parented to parent, but their positions and
    /// the clamp are in world space, so the ellipse is centered on the world origin.
    /// </summary>
    GameObject[] GenerateEllipsePoints(float width, float height, float resolution, Transform parent)
    {
        GameObject point;
        List<GameObject> outGOList = new List<GameObject>();

        // Builds the upper half from 0 up to π, π included when the resolution is even; a quarter
        // step of slack absorbs rounding. Example: resolution 8 gives angles 0, π/4, π/2, 3π/4, π.
        for (float angle = 0; angle < Mathf.PI + Mathf.PI / resolution / 2; angle += Mathf.PI * 2 / resolution)
        {
            point = new GameObject();
            point.transform.parent = parent;
            outGOList.Add(point);
            point.transform.position = new Vector3(width * Mathf.Cos(angle), height * Mathf.Sin(angle), 0);
        }

        // Mirrors the upper points below the x axis in reverse order, skipping the first, and the
        // last when it lies on π, so the ends are not doubled and the loop runs one way. Example:
        // 5 upper points add 3 mirrored ones, 8 in all.
        for (int i = outGOList.Count - (resolution % 2 == 0 ? 2 : 1); i > 0; i--)
        {
            point = new GameObject();
            point.transform.parent = parent;
            outGOList.Add(point);
            point.transform.position = new Vector3(outGOList[i].transform.position.x, -outGOList[i].transform.position.y, 0);
        }

        // Uses the same per-axis clamp as FitEllipses, applied to world positions.
        outGOList.ForEach(go =>
        {
            if (go.transform.position.x > 630)
            {
                go.transform.position = new Vector3(630, go.transform.position.y, go.transform.position.z);
            }
            else if (go.transform.position.x < -630)
            {
                go.transform.position = new Vector3(-630, go.transform.position.y, go.transform.position.z);
            }

            if (go.transform.position.y > 350)
            {
                go.transform.position = new Vector3(go.transform.position.x, 350, go.transform.position.z);
            }
            else if (go.transform.position.y < -350)
            {
                go.transform.position = new Vector3(go.transform.position.x, -350, go.transform.position.z);
            }
        });
        return outGOList.ToArray();
    }

    /// <summary>
    /// Reads live world positions, so the area reflects the container's current rotation. Example:
    /// x in [-2, 2] and y in [-1, 1] give 8. An empty array makes Min throw.
    /// </summary>
    float BoundSquare(Transform[] points)
    {
        float xMin = points.Min(transform => transform.position.x),
            xMax = points.Max(transform => transform.position.x),
            yMin = points.Min(transform => transform.position.y),
            yMax = points.Max(transform => transform.position.y);

        return (xMax - xMin) * (yMax - yMin);
    }
    Vector2 BoundsSize(Vector2[] points)
    {
        float xMin = points.Min(point => point.x),
            xMax = points.Max(point => point.x),
            yMin = points.Min(point => point.y),
            yMax = points.Max(point => point.y);

        return new Vector2(xMax - xMin, yMax - yMin);
    }

    /// <summary>
    /// Returns the bounding-box center, not the mean of the points. Example: (0,0), (4,0), (0,2)
    /// and (1,1) give (2,1).
    /// </summary>
    Vector2 GetCenter(Vector2[] points)
    {
        float xMin = points.Min(point => point.x),
            xMax = points.Max(point => point.x),
            yMin = points.Min(point => point.y),
            yMax = points.Max(point => point.y);

        return new Vector2((xMin + xMax) / 2, (yMin + yMax) / 2);
    }

    [ContextMenu("GenerateAdditionalEllipses")]
    public void GenerateAdditionalEllipses()
    {
        GameObject stepGO;
        // Copies are made with Instantiate at the scene root and get no HintStep data; only the
        // ellipse route is filled.
        foreach (var collider in additionalColliders)
        {
            stepGO = Instantiate(stepPrefab);
            stepGO.name = collider.name;

            if (stepGO.GetComponentInChildren<EllipseEffect>() != null)
            {
                stepGO.GetComponentInChildren<EllipseEffect>().routePoints = GenerateEllipsePointsFromPolygonCollider(collider.GetComponent<PolygonCollider2D>(), stepGO.GetComponentInChildren<EllipseEffect>().transform)
                    .Select(go => { return go.transform; }).ToList();
            }
        }
    }
}
