/*
 * Help popup with a left column of tabs and a right column of content pages, matched to each other
 * by child index. Awake gathers both columns' children and the scroll controls, then wires the
 * close button, an AudioTabControl for the tabs, and the expand/collapse buttons inside each page.
 * Each question is a Normal_n/Open_n pair of siblings, and clicking one hides it and shows its
 * partner. FadeIn reselects the first tab, collapses every question except the first of the first
 * page, and scrolls the tab list to the top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Utils;
using VELLAVO.Manager;
using VELLAVO.Views;

public class HelpPopView : UIView
{
    public Button m_btnClosePanel;

    public List<GameObject> m_goHelpChilds;
    public List<GameObject> m_goHelpChildContent;

    public Scrollbar m_verticalBar;

    public ScrollRect m_rightScrollrect;

    protected override void Awake()
    {
        base.Awake();
        this._popUpViewType = PopUpViewType.MiddleType;
        _initView();
        _initClickEvent();
    }

    private int m_defaultPage = 0;
    private BaseTabControl m_tabs;

    public override void FadeIn()
    {
        base.FadeIn();

        if (null != m_tabs)
        {
            m_tabs.SetSelectedTab(m_defaultPage, true);
        }

        _resetQuestionState();

        if (null != m_verticalBar)
        {
            m_verticalBar.value = 1;
        }
    }

    public override void FadeOut(bool isNeedDestroy = false)
    {
        // Always passes false, whatever the caller gives, so the popup is hidden but kept for the
        // next FadeIn, which relies on the wiring done once in Awake.
        base.FadeOut(false);
    }

    private void _initView()
    {
        m_btnClosePanel = GetChildUIButton("Panel/Image_BG/Button_Close");

        GameObject goLeftScrollView = this.GetChildGameObject("Panel/LeftScrollView/Viewport/Content");
        if( null != goLeftScrollView)
        {
            if (null == m_goHelpChilds)
                m_goHelpChilds = new List<GameObject>();

            // Children are appended to any list already assigned in the inspector, and their
            // hierarchy order decides which content page belongs to which tab.
            for(int index = 0; index < goLeftScrollView.transform.childCount; index++)
            {
                m_goHelpChilds.Add(goLeftScrollView.transform.GetChild(index).gameObject);
            }
        }

        GameObject goRightScrollView = this.GetChildGameObject("Panel/RightScrollView/Viewport/Content");
        if (null != goRightScrollView)
        {
            if (null == m_goHelpChildContent)
                m_goHelpChildContent = new List<GameObject>();

            for (int index = 0; index < goRightScrollView.transform.childCount; index++)
            {
                m_goHelpChildContent.Add(goRightScrollView.transform.GetChild(index).gameObject);
            }
        }

        this.m_verticalBar = GetChildUIScrollbar("Panel/LeftScrollView/Scrollbar");
        this.m_rightScrollrect = GetChildUIScrollRect("Panel/RightScrollView");
    }

    private void _initClickEvent()
    {
        if (null != m_btnClosePanel)
        { 
            this.m_btnClosePanel.onClick.AddListener(() =>
           {
               SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0f, true);
               this.FadeOut();
           });
        }

        _initTabBtnClickEvent();

        _initRightContentClickEvent();
    }

    List<List<KeyValuePair<GameObject, GameObject>>> m_arrAllItem;

    private void _initRightContentClickEvent()
    {
        if (null == this.m_goHelpChildContent)
            return;

        if (null == m_arrAllItem)
            m_arrAllItem = new List<List<KeyValuePair<GameObject, GameObject>>>();


        for(int index = 0; index < m_goHelpChildContent.Count; index ++)
        {
            GameObject goChildContent = m_goHelpChildContent[index];

            if (null == goChildContent)
                continue;

            List<KeyValuePair<GameObject, GameObject>> childObjs = new List<KeyValuePair<GameObject, GameObject>>();
            List<GameObject> listNormalButtons = new List<GameObject>();
            List<GameObject> listOpenButtons = new List<GameObject>();

            // Steps by two because each question takes two children; for 6 children n runs 1, 2,
            // 3, and the names Normal_n/Button_Normal and Open_n/Button_Open are looked up for
            // each.
            for (int index2 = 0; index2 < goChildContent.transform.childCount; index2 += 2)
            {
                Transform tfNormalButton = goChildContent.transform.Find(string.Format("Normal_{0}/Button_Normal", index2/2 + 1));
                if (null != tfNormalButton)
                {
                    Button btnNormal = tfNormalButton.GetComponent<Button>();
                    if (null != btnNormal)
                    {
                        // Collapse side: hides this Normal_n holder and shows the next sibling, so
                        // each Open_n must sit right after its Normal_n in the hierarchy. The
                        // closure captures the loop-local btnNormal, so each listener acts on its
                        // own button.
                        btnNormal.onClick.AddListener(() =>
                        {
                            Transform parentTransform = btnNormal.transform.parent;
                            if (parentTransform != null)
                            {
                                parentTransform.gameObject.SetActive(false);

                                int siblingIndex = parentTransform.transform.GetSiblingIndex();
                                if (siblingIndex + 1 <= (parentTransform.transform.parent.childCount - 1))
                                    parentTransform.transform.parent.GetChild(siblingIndex + 1).gameObject.SetActive(true);
                            }

                            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                        });

                        listNormalButtons.Add(btnNormal.gameObject);
                    }
                }

                Transform tfOpenButton = goChildContent.transform.Find(string.Format("Open_{0}/Button_Open", index2/2 + 1));
                if (null != tfOpenButton)
                {
                    Button btnOpen = tfOpenButton.GetComponent<Button>();
                    if (null != btnOpen)
                    {
                        // Expand side: hides this Open_n holder and shows the previous sibling,
                        // which is the matching Normal_n.
                        btnOpen.onClick.AddListener(() =>
                        {
                            Transform parentTransform = btnOpen.transform.parent;
                            if (parentTransform != null)
                            {
                                parentTransform.gameObject.SetActive(false);

                                int siblingIndex = parentTransform.GetSiblingIndex();
                                if (siblingIndex - 1 >= 0)
                                {
                                    parentTransform.parent.GetChild(siblingIndex - 1).gameObject.SetActive(true);
                                }
                            }

                            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                        });

                        listOpenButtons.Add(btnOpen.gameObject);
                    }
                }
            }

            // A page is stored only when its normal and open buttons pair up one to one. A page
            // with mismatched counts keeps its listeners but is left out of _resetQuestionState,
            // and later pages then shift to lower indices in m_arrAllItem.
            if(listOpenButtons.Count == listNormalButtons.Count)
            {
                for(int index2 = 0; index2 < listNormalButtons.Count; index2 ++)
                {
                    childObjs.Add(new KeyValuePair<GameObject, GameObject>(listNormalButtons[index2], listOpenButtons[index2]));
                }

                m_arrAllItem.Add(childObjs);
            }
        }
    }

    private void _resetQuestionState()
    {
        for (int index = 0; index < m_arrAllItem.Count; index++)
        {
            List<KeyValuePair<GameObject, GameObject>> childObjs = m_arrAllItem[index];
            if( null != childObjs)
            {
                for(int index2 = 0; index2 < childObjs.Count; index2 ++)
                {
                    KeyValuePair<GameObject, GameObject> objPairs = childObjs[index2];

                    if (null == objPairs.Key || null == objPairs.Value)
                        continue;

                    // Only the first pair of the first stored page starts expanded; every other
                    // question is shown collapsed.
                    bool bIsFirstQuestion = (index == 0 && index2 == 0);

                    objPairs.Key.transform.parent.gameObject.SetActive(!bIsFirstQuestion);
                    objPairs.Value.transform.parent.gameObject.SetActive(bIsFirstQuestion);
                }
            }
        }
    }

    private void _initTabBtnClickEvent()
    {
        // Reuses an AudioTabControl already on the object or adds one; the callback is set before
        // SetItems, and the tabs get a copy of m_goHelpChilds.
        m_tabs = GetComponent<AudioTabControl>();
        if (m_tabs == null)
            m_tabs = gameObject.AddComponent<AudioTabControl>();

        m_tabs.ItemSelectedCallback = _selectTabCallback;
        m_tabs.SetItems(new List<GameObject>(this.m_goHelpChilds));
    }

    private void _selectTabCallback(int index)
    {
        // Ignores indices outside the tab control's item list.
        if (null == m_tabs || null == m_tabs._Items || index < 0 || index >= m_tabs._Items.Count)
            return;

        if(null != m_goHelpChilds)
        {
            for(int i = 0; i < m_goHelpChilds.Count; i++)
            {
                GameObject goTab = m_goHelpChilds[i];
                if (null == goTab)
                    continue;

                // Tab i drives content page i: the page is shown only for the selected tab, and
                // its scroll view is reset to the top, where 1 is the top of the normalized range.
                // Tabs without a matching page are still highlighted.
                bool bIsSelected = goTab.Equals(m_tabs._Items[index]);

                if(i < m_goHelpChildContent.Count)
                {
                    this.m_goHelpChildContent[i].SetActive(bIsSelected);
                    if(bIsSelected && null != m_rightScrollrect)
                    {
                        m_rightScrollrect.verticalNormalizedPosition = 1;
                    }
                }

                _tabHighlight(goTab, bIsSelected);
            }
        }
    }

    private void _tabHighlight(GameObject tab, bool bIsSelected)
    {
        if (null == tab)
            return;

        // Each tab needs at least two children: child 0 is its unselected look and child 1 its
        // selected look, and only one is shown at a time.
        Transform tfNormal = tab.transform.GetChild(0);
        if (tfNormal != null)
            tfNormal.gameObject.SetActive(!bIsSelected);

        Transform tfOpen = tab.transform.GetChild(1);
        if (tfOpen != null)
            tfOpen.gameObject.SetActive(bIsSelected);
    }
}
