// A stand-in for the Unity engine's physics, not the engine: axis-aligned boxes, and gravity for
// rigidbodies that are not kinematic.
using System;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine;

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}

public class Collider : Behaviour
{
    public Vector3 center, size = new(1, 1, 1);
    /// <summary>
    /// These boxes ignore rotation and scale and stay aligned with the world axes, whereas Unity's
    /// BoxCollider turns and scales with its transform.
    /// </summary>
    internal N.Vector3 min => (transform.position + center - size / 2).n;
    internal N.Vector3 max => (transform.position + center + size / 2).n;
}

public class BoxCollider : Collider { }
/// <summary>
/// Move only adds the motion, whereas Unity's CharacterController.Move collides with colliders and
/// slides along them.
/// </summary>
public class CharacterController : Collider { public void Move(Vector3 motion) => transform.position += motion; }
public class Rigidbody : Component { public bool isKinematic; internal Vector3 velocity; internal bool resting; }
public class Collision { public Vector3 relativeVelocity; }
public struct RaycastHit { public Collider collider; public float distance; }

public static class Physics
{
    static Collider[] Colliders(int mask) =>
        Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (mask >> c.gameObject.layer & 1) != 0).ToArray();

    static bool Overlap(N.Vector3 min, N.Vector3 max, Collider c) => N.Vector3.Min(max - c.min, c.max - min) is var d && d.X > 0 && d.Y > 0 && d.Z > 0;

    // A ray that starts inside a box does not hit it.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = -1)
    {
        hit = new() { distance = maxDistance };
        N.Vector3 o = origin.n, inverse = N.Vector3.One / direction.normalized.n;
        foreach (var c in Colliders(layerMask))
        {
            if (Overlap(o, o, c))
                continue;
            N.Vector3 a = (c.min - o) * inverse, b = (c.max - o) * inverse, near = N.Vector3.Min(a, b), far = N.Vector3.Max(a, b);
            float enter = Math.Max(near.X, Math.Max(near.Y, near.Z)), exit = Math.Min(far.X, Math.Min(far.Y, far.Z));
            if (enter >= 0 && enter <= exit && enter <= hit.distance)
                hit = new() { collider = c, distance = enter };
        }
        return hit.collider;
    }

    public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => Raycast(start, end - start, out _, Vector3.Distance(start, end), layerMask);

    // A falling body stops on the first box it meets, whose behaviours get OnCollisionEnter.
    internal static void Step()
    {
        foreach (var body in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic))
        {
            var box = body.GetComponent<Collider>();
            var velocity = body.velocity + Vector3.up * (-9.81f * Time.deltaTime);
            var move = (velocity * Time.deltaTime).n;
            bool meets = box && Colliders(-1).Any(c => c != box && Overlap(box.min + move, box.max + move, c));
            if (!meets) body.transform.position += new Vector3(move);
            else if (!body.resting)
                foreach (var b in body.gameObject.comps.OfType<MonoBehaviour>())
                    b.Call("OnCollisionEnter", new Collision { relativeVelocity = velocity });
            (body.resting, body.velocity) = (meets, meets ? Vector3.zero : velocity);
        }
    }
}
