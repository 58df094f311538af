/*
 * Keeps the hero on one or two rope-like tethers anchored to points in other transforms' local
 * space. attachTo sets the first anchor, records the current distance in tetherDist and gives a
 * one-off push. Each update, updateMoveTether1 treats attachDist as the rope length: once the hero
 * reaches it, the body is pulled back onto that circle and outward velocity is removed. The
 * two-tether path applies the same rule to each anchor, blends the results and then damps speed as
 * the ropes approach opposite directions.
 */
using UnityEngine;

public class HeroMoverSwing : HeroMoverBase
{
    public float jumpForce = 100f;
    public float jumpForceFwd = 10f;
    public float swingForceTangent = 10f;
    public float swingForceNormal = 10f;

    public float attachDist = 100f;
    public float attachDist2 = 100f;
    /// <summary>
    /// Used as a Mathf.Lerp weight, which is clamped to 0–1: 0 keeps only the tangential speed left
    /// after removing the outward part, 1 restores the full earlier speed along the new direction.
    /// </summary>
    public float tetherVelRedirect = 0.9f;

    /// <summary>
    /// Angles in degrees between the two tether directions, and the speed multipliers blended
    /// between them.
    /// </summary>
    public float doubleTetherDampAngleMin = 135;
    public float doubleTetherDampAngleMax = 180;
    public float doubleTetherDampScaleMin = 1.0f;
    public float doubleTetherDampScaleMax = 0.1f;

    public Transform tetherParent;
    /// <summary>
    /// Anchor in tetherParent's local space; it is transformed on every update, so it follows a
    /// moving parent.
    /// </summary>
    public Vector3 tetherPoint;

    public Transform tetherParent2;
    public Vector3 tetherPoint2;

    public float tetherDist;

    public void attachTo(Transform xform, Vector3 localPos)
    {
        tetherParent = xform;
        tetherPoint = localPos;

        // Vector from the hero to the anchor.
        Vector3 worldVec = (tetherParent.TransformPoint(tetherPoint) - mTransform.position);

        tetherDist = worldVec.magnitude;

        Vector3 tetherDir = worldVec.normalized;
        // forward is the z axis for a 2D transform, so the cross product gives the in-plane
        // perpendicular to the tether. The tangent term pushes along it and the normal term pulls
        // toward the anchor.
        Vector3 cross = Vector3.Cross(mTransform.forward, tetherDir);
        Vector3 tangent = cross.normalized;

        Vector3 swingForce = (tangent * swingForceTangent) + (tetherDir * swingForceNormal);

        hero.mRB.AddForce(swingForce);
    }

    public override void updateMover()
    {
        updateMoveTether1();
    }

    private void updateMoveTether1()
    {
        Vector3 tetherPos = tetherParent.TransformPoint(tetherPoint);
        Vector3 tetherWorldVec = tetherPos - mTransform.position;
        float currentDist = tetherWorldVec.magnitude;

        // The rope length here is attachDist, not tetherDist; nothing happens while the hero is
        // inside that radius.
        if (currentDist >= attachDist)
        {
            // move hero to attach point, should be close
            Vector3 tetherDir = tetherWorldVec / currentDist;
            // Puts the hero exactly attachDist from the anchor along the current line to it.
            Vector3 heroPos = tetherPos - (tetherDir * attachDist);
            hero.mRB.MovePosition(heroPos);

            Vector3 velVec = hero.mRB.velocity;
            float preAngleMag = velVec.magnitude;
            
            // tetherDir points from hero to anchor, so a negative dot means moving away. Example
            // with tetherDir (0,1), velocity (3,-4) and tetherVelRedirect 0.9: dot is -4, removing
            // (0,-4) leaves (3,0), and its length becomes Lerp(3, 5, 0.9) = 4.8, giving (4.8, 0).
            float dot = Vector3.Dot(velVec, tetherDir);
            if (dot < 0)
            {
                // remove velocity component towards hero
                Vector3 normVec = tetherDir * dot;
                velVec = velVec - normVec;

                if (tetherVelRedirect > 0)
                {
                    // redirect velocity component towards tether
                    float angleMag = velVec.magnitude;
                    velVec = (velVec.normalized * Mathf.Lerp(angleMag, preAngleMag, tetherVelRedirect));
                }

                hero.mRB.velocity = velVec;
            }

            
        }
    }

    /// <summary>
    /// Raises each rope length to the hero's current distance, never lowers it, then scales
    /// velocity by the angle between the tethers. With the default bounds, angles below 135° keep
    /// full speed, 157.5° gives t = 0.5 and Lerp(1, 0.1, 0.5) = 0.55, and 180° gives 0.1.
    /// </summary>
    private void correctDoubleTetherLength()
    {
        float scale = 0;

        // check to increase our left tether length
        Vector3 worldVec1 = tetherParent.TransformPoint(tetherPoint) - mTransform.position;
        float tetherDist1 = worldVec1.magnitude;
        if (attachDist < tetherDist1)
        {
            scale += tetherDist1 - attachDist;
            attachDist = tetherDist1;
        }

        Vector3 worldVec2 = tetherParent2.TransformPoint(tetherPoint2) - mTransform.position;
        float tetherDist2 = worldVec2.magnitude;
        if (attachDist2 < tetherDist2)
        {
            scale += tetherDist1 - attachDist2;
            attachDist2 = tetherDist2;
        }

        // if our grapple angle is too low, decrease overall flying velocity
        float angle = Vector3.Angle(worldVec1, worldVec2);

        float dampScale = 1.0f;
        if (angle >= doubleTetherDampAngleMax)
        {
            dampScale = doubleTetherDampScaleMax;
        }
        else if (angle >= doubleTetherDampAngleMin)
        {
            float angleT = Mathf.Clamp01((angle - doubleTetherDampAngleMin) / (doubleTetherDampAngleMax - doubleTetherDampAngleMin));
            dampScale = Mathf.Lerp(doubleTetherDampScaleMin, doubleTetherDampScaleMax, angleT);
        }

        hero.mRB.velocity = hero.mRB.velocity * dampScale;
    }

    private void updateMoveTether2()
    {
        Vector3 tetherPos1 = tetherParent.TransformPoint(tetherPoint);
        Vector3 tetherWorldVec1 = tetherPos1 - mTransform.position;
        float tetherDist1 = tetherWorldVec1.magnitude;

        Vector3 tetherPos2 = tetherParent2.TransformPoint(tetherPoint2);
        Vector3 tetherWorldVec2 = tetherPos2 - mTransform.position;
        float tetherDist2 = tetherWorldVec2.magnitude;

        bool active1 = false;
        bool active2 = false;
        Vector3 heroPos = hero.mRB.position;
        Vector3 heroPos2 = heroPos;

        Vector3 velVec = hero.mRB.velocity;
        Vector3 velVec2 = velVec;

        if (tetherDist1 > attachDist)
        {
            active1 = true;
            Vector3 tetherDir = tetherWorldVec1 / tetherDist1;
            heroPos = tetherPos1 - (tetherDir * attachDist);

            float preAngleMag = velVec.magnitude;

            float dot = Vector3.Dot(velVec, tetherDir);
            if (dot < 0)
            {
                // remove velocity component towards hero
                Vector3 normVec = tetherDir * dot;
                velVec = velVec - normVec;

                if (tetherVelRedirect > 0)
                {
                    // redirect velocity component towards tether
                    float angleMag = velVec.magnitude;
                    velVec = (velVec.normalized * Mathf.Lerp(angleMag, preAngleMag, tetherVelRedirect));
                }
            }
        }

        if (tetherDist2 > attachDist2)
        {
            active2 = true;
            Vector3 tetherDir2 = tetherWorldVec2 / tetherDist2;
            heroPos2 = tetherPos2 - (tetherDir2 * attachDist2);

            float preAngleMag = velVec2.magnitude;

            float dot2 = Vector3.Dot(velVec2, tetherDir2);
            if (dot2 < 0)
            {
                // remove velocity component towards hero
                Vector3 normVec = tetherDir2 * dot2;
                velVec2 = velVec2 - normVec;

                if (tetherVelRedirect > 0)
                {
                    // redirect velocity component towards tether
                    float angleMag = velVec2.magnitude;
                    velVec2 = (velVec2.normalized * Mathf.Lerp(angleMag, preAngleMag, tetherVelRedirect));
                }
            }
        }

        // move hero to attach point, should be close
        if (active1 && active2)
        {
            // Both ropes taut: position and velocity are the averages of the two constrained
            // results.
            hero.mRB.MovePosition((heroPos + heroPos2) * 0.5f);
            Vector3 finalVelVec = (velVec + velVec2) * 0.5f;
            hero.mRB.velocity = finalVelVec;

            // correct tether length based on angles which causes flying to lose velocity
            correctDoubleTetherLength();
        }
        else if (active1)
        {
            hero.mRB.MovePosition(heroPos);
            hero.mRB.velocity = velVec;
        }
        else
        {
            // Also reached when neither rope is taut; heroPos2 and velVec2 then still hold the
            // current position and velocity, so the body stays as it is.
            hero.mRB.MovePosition(heroPos2);
            hero.mRB.velocity = velVec2;
        }
    }

    /// <summary>
    /// The push is straight up with magnitude jumpForce.
    /// </summary>
    public bool jump()
    {
        Vector2 force = Vector2.up * jumpForce;
        hero.mRB.AddForce(force);
        return true;
    }
}
