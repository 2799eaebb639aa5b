/*
 * Empty marker attribute deriving from PropertyAttribute that carries no data.
 */
using UnityEngine;

public class UniqueIdentifierAttribute : PropertyAttribute
{
}
