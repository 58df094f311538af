/*
 * Declares an empty MonoBehaviour with no fields or methods.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ObstacleEditorOrganizer : MonoBehaviour {
}
