/*
 * Shows a game record as a shareable card and lets the player save or share it. RefreshView picks
 * the win or lose layout and fills it through a GameRecordShareDetailView. The Save and Share
 * buttons start coroutines that hide the close button and wait for the frame to finish rendering.
 * They then grab the centred card area into a texture, write it under _path and show the button
 * again. Each save or share also dispatches a report carrying the minimum chips and the local
 * player's multiple. Init must run before RefreshView or any button press.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using strange.extensions.dispatcher.api;
using VELLAVO.Manager;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    public class GameRecordShareView : UIView
    {
        /// <summary>
        /// Folder every capture is written into. It is created on first write if missing, and
        /// ShareImage passes it to the native share call separately from the file name.
        /// </summary>
        private string _path = "/storage/emulated/0/DCIM/Screenshots/";

        /// <summary>
        /// The last record given to RefreshView. Report reads it, so it must be set before Save or
        /// Share is pressed.
        /// </summary>
        private GameRecord _record;

        private RectTransform _imgRect;

        /// <summary>
        /// Capture rectangle in screen pixels, worked out once in Awake from the card's local
        /// scale.
        /// </summary>
        private int _capx;
        private int _capy;

        private int _capwidth;
        private int _capheight;

        private GameObject _closeBtnGo;
        private GameObject _winGo;
        private GameObject _loseGo;
        private GameRecordShareDetailView _winDetailView;
        private GameRecordShareDetailView _loseDetailView;

        protected override void Awake()
        {
            base.Awake();
            _imgRect = transform.Find("Image_Map").GetComponent<RectTransform>();
            float scaleX = _imgRect.localScale.x;
            float scaleY = _imgRect.localScale.y;
            // The card is treated as a full-screen rect scaled about the screen centre, so each
            // margin is half the unused part. For example, scale 0.8 on 1920x1080 gives x 192, y
            // 108, width 1536 and height 864. Screen size changes after Awake are not picked up.
            _capx = (int)((1 - scaleX) / 2 * Screen.width);
            _capy = (int)((1 - scaleY) / 2 * Screen.height);
            _capwidth = (int)(scaleX * Screen.width);
            _capheight = (int)(scaleY * Screen.height);
        }

        internal void Init()
        {
            _closeBtnGo = GetChildGameObject("Image_Map/Button_Close");
            _winGo = GetChildGameObject("Image_Map/Settlement_Win");
            _loseGo = GetChildGameObject("Image_Map/Settlement_Lose");

            _closeBtnGo.GetComponent<Button>().onClick.AddListener(() =>
            {
                FadeOut();
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
            });

            GetChildUIButton("Image_Map/Button_Save").onClick.AddListener(() =>
            {
                StartCoroutine(SaveImage());
                // In the report, "0" marks a save and "1" marks a share.
                Report("0");
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
            });

            GetChildUIButton("Image_Map/Button_Share").onClick.AddListener(() =>
            {
                // Without the app, a fixed tip is shown instead, and nothing is captured or
                // reported.
                if (FBUtils.FaceBookAppIsPresent())
                {
                    StartCoroutine(ShareImage());
                    Report("1");
                }
                else
                {
                    TipParamConfig config = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    config.Content = "กรุณาติดตั้งแอพเฟสบุ๊คก่อนค่ะ";
                    dispatcher.Dispatch("ShowCommonTip", config);
                }
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
            });
        }

        public void RefreshView(GameRecord record)
        {
            _record = record;
            if (_record._winType == GameRecordType.Lose)
            {
                _winGo.SetActive(false);
                _loseGo.SetActive(true);
                // Each layout gets its detail component once and reuses it afterwards. The lose
                // object is activated before AddComponent, so the component's Awake runs at once
                // and its fields exist when RefreshView is called.
                if (_loseDetailView == null)
                {
                    _loseDetailView = _loseGo.AddComponent<GameRecordShareDetailView>();
                }
                _loseDetailView.RefreshView(_record);
            }
            else
            {
                // Every type other than Lose, Tied included, uses the win layout.
                _winGo.SetActive(true);
                _loseGo.SetActive(false);
                if (_winDetailView == null)
                {
                    _winDetailView = _winGo.AddComponent<GameRecordShareDetailView>();
                }
                _winDetailView.RefreshView(_record);
            }
        }

        private void Report(string type)
        {
            GameRecordShareParam shareInfo = new GameRecordShareParam();
            shareInfo._type = type;
            shareInfo._minChip = _record._minChips;
            // If several entries are marked self, the last one's multiple is sent. If none is,
            // _multiple keeps the parameter's default.
            for (int i = 0; i < _record._playerInfos.Count; ++i)
            {
                GameRecordPlayerInfo info = _record._playerInfos[i];
                if (info._isSelf)
                {
                    shareInfo._multiple = info._multiple;
                }
            }

            dispatcher.Dispatch("GameRecordShareReport", shareInfo);
        }

        private IEnumerator SaveImage()
        {
            _closeBtnGo.SetActive(false);
            // ReadPixels reads the current render target, so the capture waits until the frame
            // without the close button has finished rendering.
            yield return new WaitForEndOfFrame();
            dispatcher.Dispatch("HideCommonTip", Type_Common_Tip.Type_Middle_Common_Tip);
            ReadPixelsToPNG();

            TipParamConfig config = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            config.Content = LocalizationManager.Instance().GetLocalizationText("ImageSaveLocal");
            dispatcher.Dispatch("ShowCommonTip", config);
        }

        private IEnumerator ShareImage()
        {
            _closeBtnGo.SetActive(false);
            yield return new WaitForEndOfFrame();
            // Only the file name comes back; the native call gets the folder and the name as
            // separate entries.
            string name = ReadPixelsToJPG();
            string[] param = new string[] { "facebook", _path, name };
            CallNativeManager.Instance().ShareApplicationImage(param);
        }

        private string ReadPixelsToPNG()
        {
            Texture2D texture = new Texture2D(_capwidth, _capheight, TextureFormat.RGBA32, true);
            // Copies the capture rectangle from the screen into the texture, starting at its
            // origin.
            texture.ReadPixels(new Rect(_capx, _capy, _capwidth, _capheight), 0, 0);
            texture.Apply();
            // The close button returns as soon as the pixels are copied, before encoding and
            // writing.
            _closeBtnGo.SetActive(true);
            byte[] pngData = texture.EncodeToPNG();
            if (!System.IO.Directory.Exists(_path))
            {
                System.IO.Directory.CreateDirectory(_path);
            }
            // The name uses Time.time, the seconds since start-up, for example ShareShot42.5.png.
            // WriteAllBytes replaces any file that already has that name.
            string fileName = "ShareShot" + Time.time + ".png";
            System.IO.File.WriteAllBytes(_path + fileName, pngData);
            return fileName;
        }

        private string ReadPixelsToJPG()
        {
            Texture2D texture = new Texture2D(_capwidth, _capheight, TextureFormat.RGBA32, true);
            texture.ReadPixels(new Rect(_capx, _capy, _capwidth, _capheight), 0, 0);
            texture.Apply();
            _closeBtnGo.SetActive(true);
            byte[] jpgData = texture.EncodeToJPG();
            if (!System.IO.Directory.Exists(_path))
            {
                System.IO.Directory.CreateDirectory(_path);
            }
            string fileName = "ShareShot" + Time.time + ".jpg";
            System.IO.File.WriteAllBytes(_path + fileName, jpgData);
            return fileName;
        }

        private void FbShareSucced(string posId)
        {
            Debug.Log("fb share success :" + posId);
        }

        private void FbShareFailed(bool isCancel, string errorInfo)
        {
            Debug.Log("fb share failed :" + errorInfo);
        }
    }
}
