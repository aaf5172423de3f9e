// What the player model's animator controller and clips give movement: the "MoveSpeed" curve of the
// walk, run and roll clips, the roll clip's ExitRoll event, and root motion handed to the parent;
// the RPG camera drives a camera of its own on a child of the camera rig.
using UnityEngine;

namespace GameHost
{
    public static partial class Prefabs
    {
        /// <summary>Units a second the clips move: walking, running (LocomotionController's WalkSpeed and
        /// RunSpeed) and rolling.</summary>
        public const float WalkClipSpeed = 1f, RunClipSpeed = 2.5f, RollClipSpeed = 3f;

        static void MoveParts(GameObject model, Animator anim, GameObject rig)
        {
            model.AddComponent<EventController>();
            model.AddComponent<AnimatorMove>();
            anim.AddCurve("MoveSpeed", a =>
                a.GetCurrentAnimatorStateInfo(0).IsName("Roll") ? RollClipSpeed
                : Mathf.Abs(a.GetFloat("Vertical")) > 0.1f || Mathf.Abs(a.GetFloat("Strafe")) > 0.1f ? (a.GetFloat("MoveType") < 0.5f ? WalkClipSpeed : RunClipSpeed)
                : 0f);
            anim.AddEvent("Roll", 1f, "ExitRoll");

            var cam = Part("RPGCamera", rig.transform).AddComponent<Camera>();
            cam.enabled = false;
            rig.GetComponent<RPGCamera>().UsedCamera = cam;
        }
    }
}
