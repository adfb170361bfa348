/*
 * Ties Unity's quality level to a linked dropdown: Awake shows the current level in it, and on
 * select the dropdown's index is applied as the new level, doing nothing while no dropdown is
 * linked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TestQuality : Selectable
{
    public Dropdown dropDown;
    protected override void Awake()
    {
        base.Awake();
        if (null != dropDown)
        {
            dropDown.value = QualitySettings.GetQualityLevel();
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (null == dropDown)
            return;
        base.OnSelect(eventData);
        QualitySettings.SetQualityLevel(dropDown.value);
    }
}
