/*
 * A clickable avatar button with two head-ring children. Init finds the selected and unselected
 * rings by child name and makes a click play a sound, then run the callback stored through
 * SetClickCallback. SetSelect shows one ring and hides the other. The listener reads the callback
 * when the click happens, so the callback can be set before or after Init. Each Init call adds one
 * more listener.
 */
using System;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VELLAVO.Views
{
  public class SystemAvatarBtn : MonoBehaviour
  {
    private const string C_RES_SELECT_IMG = "Image_HeadRing_Select";

    private const string C_RES_UNSELECT_IMG = "Image_HeadRing_Deaulet";
    private GameObject v_SelectObj;
    private GameObject v_UnSelectObj;
    private Action v_ClickCallback;

    public void Init()
    {
      // The ring is looked up only when no reference is held yet, so a repeated Init keeps the
      // rings it found before.
      if ((UnityEngine.Object) this.v_SelectObj == (UnityEngine.Object) null)
      {
        Transform transform = this.transform.Find("Image_HeadRing_Select");
        if ((UnityEngine.Object) transform != (UnityEngine.Object) null)
          this.v_SelectObj = transform.gameObject;
      }
      if ((UnityEngine.Object) this.v_UnSelectObj == (UnityEngine.Object) null)
      {
        Transform transform = this.transform.Find("Image_HeadRing_Deaulet");
        if ((UnityEngine.Object) transform != (UnityEngine.Object) null)
          this.v_UnSelectObj = transform.gameObject;
      }
      Button component = this.gameObject.GetComponent<Button>();
      // Without a Button, the rings are still found but clicks do nothing.
      if (!((UnityEngine.Object) component != (UnityEngine.Object) null))
        return;
      component.onClick.AddListener((UnityAction) (() =>
      {
        SoundManager.Instance().PlayActionSound("CommonClickBtn", 0.0f, true);
        // The sound plays even when no callback has been set.
        if (this.v_ClickCallback == null)
          return;
        this.v_ClickCallback();
      }));
    }

    public void SetSelect(bool flag)
    {
      // SetSelect(true) hides the unselected ring and shows the selected one; a ring that was not
      // found is skipped.
      if ((UnityEngine.Object) this.v_UnSelectObj != (UnityEngine.Object) null)
        this.v_UnSelectObj.SetActive(!flag);
      if (!((UnityEngine.Object) this.v_SelectObj != (UnityEngine.Object) null))
        return;
      this.v_SelectObj.SetActive(flag);
    }

    public string GetName() => this.gameObject.name;

    public void SetClickCallback(Action callback) => this.v_ClickCallback = callback;
  }
}
