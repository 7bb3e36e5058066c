/*
 * Holds the shared string keys that components return from name(), and the component container
 * uses that name as the key to find a component. Texture2DBaseComponent and every subclass that
 * does not override name() report the texture key, while the progress bar reports its own.
 */
using System;

namespace _Core
{
    /// <summary>
    /// Apart from Anim, each field's value matches its own name; they are static readonly fields
    /// read at run time, not compile-time constants.
    /// </summary>
    public class ComponentCommonNames
    {
        public static readonly String MoveInterloation2DComponent = "MoveInterloation2DComponent";
        public static readonly String MoveGravityComponent = "MoveGravityComponent";
        public static readonly String MoveToLineComponent = "MoveToLineComponent";
        public static readonly String MoveDirection2DTrivialComponent = "MoveDirection2DTrivialComponent";
        public static readonly String MoveDirection2DComponent = "MoveDirection2DComponent";
        public static readonly String MoveDirection2DTrivialAccelerateComponent = "MoveDirection2DTrivialAccelerateComponent";
        public static readonly String MoveWaypoints = "MoveWaypoints";
        public static readonly String MoveBobComponent = "MoveBobComponent";
        public static readonly String MoveBounceComponent = "MoveBounceComponent";
        /// <summary>
        /// Returned by Texture2DBaseComponent.name(), so sprite-sheet, sub-texture and full-texture
        /// components are all looked up under this one key.
        /// </summary>
        public static readonly String texture = "texture";
        public static readonly String animation = "animation";
        public static readonly String copyEntityPositionAndRotation = "copyEntityPositionAndRotation";
        public static readonly String fsm = "fsm";
        public static readonly String interpolate = "interpolate";
        public static readonly String drawText = "drawText";
        public static readonly String scale = "scale";
        public static readonly String fade = "fade";
        public static readonly String flash = "flash";
        public static readonly String spin = "spin";
        public static readonly String weapon = "weapon";
        public static readonly String eventHandler = "eventHandler";
        public static readonly String moveInputHandler = "moveInputHandler";
        public static readonly String fireProjectileInputHandler = "fireProjectileInputHandler";
        public static readonly String delayedEvent = "delayedEvent";
        public static readonly String UI = "UI";
        public static readonly String UIbutton = "UIbutton";
        public static readonly String UIkey = "UIkey";
        public static readonly String projectileLauncher = "projectileLauncher";
        public static readonly String alphaUpdateOnTargetDistance = "alphaUpdateOnTargetDistance";
        /// <summary>
        /// Returned by Texture2DProgressBarComponent.name(); that class derives from Component
        /// directly, so it has a key separate from texture.
        /// </summary>
        public static readonly String progressBar = "progressBar";
        /// <summary>
        /// The value is lowercase anim, a different string from animation above, so the two keys
        /// never refer to the same entry.
        /// </summary>
        public static readonly String Anim = "anim";
    }
}
