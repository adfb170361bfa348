/*
 * Debug dropdown that, in the AKGameRoom scene, lists role animation types from Idle up to but not
 * including RoomCount, and plays the picked one on the local seat's role view. The AKGameDesk is
 * found once under Root/MainView and then cached. On select, the role is first reset: to EnterIdle
 * for Lose, Win, Draw, Spewin and EnterIdle, and to the playing idle otherwise. A coroutine then
 * plays the chosen type after two end-of-frame waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Views;
using VELLAVO.Role;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class TestExpression : Dropdown
{
    protected override void Awake()
    {
        base.Awake();
        List<OptionData> optList = new List<OptionData>();
        if (SceneManager.GetActiveScene().name.Equals("AKGameRoom"))
        {
            // Options are added in enum order starting at Idle, and OnSelect casts the selected
            // index back to the enum, so the two line up only while Idle is the enum's zero value.
            for (EM_RoleAnimType type = EM_RoleAnimType.Idle; type < EM_RoleAnimType.RoomCount; type ++)
            {
                OptionData option = new OptionData();
                option.text = type.ToString();
                optList.Add(option);
            }
        }
        // Clears any inspector-set options so the list holds only the enum names; outside
        // AKGameRoom the dropdown ends up empty.
        if (options.Count > 0)
            ClearOptions();
        AddOptions(optList);
    }

    AKGameDesk m_akGameDeskPoint = null;

    public EM_RoleAnimType type = EM_RoleAnimType.Idle;

    public bool GetAKGameDeskPoint()
    {
        // On a failed lookup the field stays null, so the next call searches again.
        if (null == m_akGameDeskPoint)
        {
            GameObject akMainView = GameObject.Find("Root/MainView");
            if (null == akMainView)
                return false;

            m_akGameDeskPoint = akMainView.GetComponent<AKGameDesk>();
        }

        if (null != m_akGameDeskPoint)
            return true;

        return false;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (SceneManager.GetActiveScene().name.Equals("AKGameRoom") && GetAKGameDeskPoint())
        {
            EM_RoleAnimType emType = (EM_RoleAnimType)value;
            if (emType.Equals(EM_RoleAnimType.Lose) || emType.Equals(EM_RoleAnimType.Win) || emType.Equals(EM_RoleAnimType.Draw) || emType.Equals(EM_RoleAnimType.Spewin) || emType.Equals(EM_RoleAnimType.EnterIdle))
            {
                m_akGameDeskPoint.m_SelfSeat.m_RoleView.PlayAnimImmediately(EM_RoleAnimType.EnterIdle);
            }
            else
            {
                m_akGameDeskPoint.m_SelfSeat.m_RoleView.ForceToPlayingIdle();
            }
            StartCoroutine(SetAnimatorStateInCoroutine((EM_RoleAnimType)value));
        }            
    }

    IEnumerator SetAnimatorStateInCoroutine(EM_RoleAnimType pAnimType)
    {
        yield return Yielders.EndOfFrame; 
        yield return Yielders.EndOfFrame;
        m_akGameDeskPoint.m_SelfSeat.m_RoleView.PlayAnimImmediately(pAnimType);
    }

    private int lastValue = -1;
}
