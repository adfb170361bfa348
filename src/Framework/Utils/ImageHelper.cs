/*
 * Resizes a UI image's RectTransform to match the aspect ratio of its sprite or texture. Each
 * method returns without change for a null node, a missing sprite where one is needed, or a rect
 * whose width or height is zero or negative. Otherwise it keeps one side of the current size and
 * derives the other from the image's native proportions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Common
{
    public class ImageHelper
    {
        //图片拉伸
        public static void AdaptImageSizeByWidth(Image node)
        {
            if (null == node || null == node.sprite)
            {
                return;
            }

            RectTransform rt = node.GetComponent<RectTransform>();
            float width = rt.sizeDelta.x;
            float height = rt.sizeDelta.y;
            if (width <= 0.0f || height <= 0.0f)
            {
                return;
            }

            // Keeps the current width and derives the height from the sprite rect's proportions.
            // Example: a 200-wide rect with a 400×100 sprite gives ratio 4 and height 50.
            Rect tex = node.sprite.rect;
            float scale_md = tex.width * 1.0f / tex.height;
            height = width / scale_md;
            rt.sizeDelta = new Vector2(width, height);
        }


        //图片等比例拉伸
        public static void AdaptImageSize(Image node)
        {
            if (null == node || null == node.sprite)
            {
                return;
            }

            RectTransform rt = node.rectTransform;
            float width = rt.sizeDelta.x;
            float height = rt.sizeDelta.y;
            if (width <= 0.0f || height <= 0.0f)
            {
                return;
            }

            // The box size is captured above because SetNativeSize overwrites sizeDelta with the
            // sprite's native size; that native size is used only for its ratio.
            node.SetNativeSize();

            Vector2 new_size = rt.sizeDelta;
            float new_scale = (float)new_size.x / new_size.y;
            // Wide images keep the box width and the others keep the box height. For a 300×300
            // box, a 600×200 sprite (ratio 3) becomes 300×100, and a 100×400 sprite (ratio 0.25)
            // becomes 75×300. The image ratio picks the side, not the box shape, so in a
            // non-square box the derived side can exceed the box.
            if (new_scale > 1)
            {
                height = width / new_scale;
            }
            else
            {
                width = height * new_scale;
            }

            rt.sizeDelta = new Vector2(width, height);
        }
        //图片等比例拉伸(图片尺寸优先)
        public static void AdaptImageSize(BaseImage node)
        {
            if (null == node || null == node.sprite)
            {
                return;
            }

            RectTransform rt = node.rectTransform;
            float width = rt.sizeDelta.x;
            float height = rt.sizeDelta.y;
            if (width <= 0.0f || height <= 0.0f)
            {
                return;
            }

            // Same steps as the Image overload, applied to a BaseImage.
            node.SetNativeSize();

            Vector2 new_size = rt.sizeDelta;
            float new_scale = (float)new_size.x / new_size.y;
            if (new_scale > 1)
            {
                height = width / new_scale;
            }
            else
            {
                width = height * new_scale;
            }

            rt.sizeDelta = new Vector2(width, height);
        }

        public static void AdaptImageSize(RawImage node)
        {
            // There is no sprite check here; the native size comes from the RawImage's texture.
            if (null == node)
            {
                return;
            }

            RectTransform rt = node.rectTransform;

            float width = rt.sizeDelta.x;
            float height = rt.sizeDelta.y;
            if (width <= 0.0f || height <= 0.0f)
            {
                return;
            }

            node.SetNativeSize();

            Vector2 new_size = rt.sizeDelta;
            float new_scale = (float)new_size.x / new_size.y;
            if (new_scale > 1)
            {
                height = width / new_scale;
            }
            else
            {
                width = height * new_scale;
            }

            rt.sizeDelta = new Vector2(width, height);
        }
    }

}
