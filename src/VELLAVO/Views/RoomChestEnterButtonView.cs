/*
 * Adds PlayReactionAnim, which plays the default clip of this object's Animation and does nothing
 * when there is none.
 */
using UnityEngine;

namespace VELLAVO.Views
{
    // 房间菜单的宝箱入口：与大厅的相同，赢得宝箱时多一个提示动画
    public class RoomChestEnterButtonView : HallChestEnterButtonView
    {
        public void PlayReactionAnim()
        {
            Animation anim = GetComponent<Animation>();
            if (null != anim)
            {
                anim.Play();
            }
        }
    }
}
