/*
 * Obstacle variant that adds an Inspector-set basket transform to the base spawn rules.
 */
using UnityEngine;

public class ObstacleParentBasketball : ObstacleParent {
    public Transform basket;
}
