/*
 * Animates a loading label by cycling trailing dots. Awake caches the Text and keeps everything
 * before the first '.' as the base text. Show starts a repeating update after 0.2 s and then every
 * 0.3 s, and Hide cancels it and deactivates the object. The cycle runs base + " .  ", " .. ", "
 * ...", then the bare base; the dotted forms are padded to the same length.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Common
{
    public class Loading : Views.UIView
    {
        private Text _loadingText;

        private int dotCount;
        private string _textWithoutDot;

        protected override void Awake()
        {
            base.Awake();

            _loadingText = this.gameObject.GetComponent<Text>();

            _textWithoutDot = _loadingText.text;
            int findIndex = _textWithoutDot.IndexOf(".");
            // Only a dot after the first character is stripped, so "Loading..." becomes "Loading",
            // while text starting with '.' is kept whole.
            if (findIndex > 0)
            {
                _textWithoutDot = _textWithoutDot.Substring(0, findIndex);
            }

            // Only Awake resets dotCount, so after Hide and Show the cycle resumes where it
            // stopped.
            dotCount = 0;
        }

        public override void Show()
        {
            this.gameObject.SetActive(true);

            if ((IsInvoking("UpdateLoadingText") == false))
            {
                InvokeRepeating("UpdateLoadingText", 0.2f, 0.3f);
            }
        }

        public override void Hide()
        {
            if (IsInvoking("UpdateLoadingText"))
            {
                CancelInvoke("UpdateLoadingText");
            }

            this.gameObject.SetActive(false);
        }

        private void UpdateLoadingText()
        {
            if (dotCount == 0)
            {
                dotCount = 1;
                _loadingText.text = _textWithoutDot + " .  ";
            }
            else if (dotCount == 1)
            {
                dotCount = 2;
                _loadingText.text = _textWithoutDot + " .. ";
            }
            else if (dotCount == 2)
            {
                dotCount = 3;
                _loadingText.text = _textWithoutDot + " ...";
            }
            else
            {
                dotCount = 0;
                _loadingText.text = _textWithoutDot;
            }
        }
    }
}
