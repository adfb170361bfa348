/*
 * Names the chest events as string keys. Each value is the same as its constant's name. Because
 * these are const, the values are copied into each calling assembly when it is compiled, so
 * changing a value means rebuilding every caller.
 */
using UnityEngine;

namespace VELLAVO.CtrlEvent
{
    public static class ChestSystemEvent
    {
        public const string ShowChestView = "ShowChestView";

        public const string UnlockChest = "UnlockChest";

        public const string OpenChest = "OpenChest";

        public const string ShowChestHelpView = "ShowChestHelpView";

        public const string ShowChestDetailView = "ShowChestDetailView";

        public const string HideChestDetailView = "HideChestDetailView";

        public const string ShowChestRewardView = "ShowChestRewardView";

        public const string ShowGetNewChestView = "ShowGetNewChestView";

        public const string RefreshChestEnterButtonView = "RefreshChestEnterButtonView";

        public const string RefreshChestDetailView = "RefreshChestDetailView";

        public const string PlayChestReactionAnim = "PlayChestReactionAnim";
    }
}
