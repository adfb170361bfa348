/*
 * Fills in one room card from a RoomItemData. Sprites and colors come from the local room config,
 * the carry range and blind text come from the server room info, and a lock icon plus mask appear
 * when the player can't enter. RefreshView is the single entry point. It returns early, leaving
 * the earlier content in place, when the data, config or room info is missing. Eligibility uses
 * the same chip-range rule RoomItem checks on click, and locked rooms are also covered. The
 * population line prefers the server's hot flag and falls back to bands of online player count.
 */
using UnityEngine;
using UnityEngine.UI;

using VELLAVO.ApiModel;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class RoomItemDetailView : UIView
    {
        private Image _Image_BG;
        private Image _Image_Chip;
        private Image _Image_Lock;
        private Text _Text_Lock;
        private Text _Room_Text_Assets;
        private Text _Text_Buta;
        private Text _Text_Chip_Number;
        private Outline _Text_Chip_Number_Outline;
        private Image _Image_Point;
        private Text _Text_Population;
        private GameObject _Image_Mask;

        /// <summary>
        /// Text shown as the chip number until the first RefreshView writes the blind.
        /// </summary>
        private int defaultNumber = 0;

        /// <summary>
        /// None means the server sent no usable hot flag, which makes RefreshPopulation fall back
        /// to the online count.
        /// </summary>
        private enum PopulationState
        {
            None = 0,
            Fluent = 1,
            Crowding = 2,
            Fiery = 3
        };

        /// <summary>
        /// Each child is found by path. A missing child leaves its field null, and RefreshView then
        /// skips that step. The "Bet" label is written once here; later refreshes only change its
        /// color. The outline is optional and is only looked up when the chip number text exists.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _Image_BG = GetChildUIImage("Image_BG");
            _Room_Text_Assets = GetChildUIText("Room_Text_Assets");
            _Image_Chip = GetChildUIImage("Image_Chip");
            _Image_Lock = GetChildUIImage("Image_Lock");
            _Text_Lock = GetChildUIText("Image_Lock/Text");
            _Text_Buta = GetChildUIText("Text_Buta");
            if (_Text_Buta != null) { _Text_Buta.text = "Bet"; }
            _Text_Chip_Number = GetChildUIText("Text_Chip_Number");
            if (_Text_Chip_Number != null)
            {
                _Text_Chip_Number.text = defaultNumber.ToString();
                _Text_Chip_Number_Outline = _Text_Chip_Number.gameObject.GetComponent<Outline>();
            }
            _Image_Point = GetChildUIImage("Image_Point");
            _Text_Population = GetChildUIText("Text_Population");

            _Image_Mask = GetChildGameObject("Image_Mask");
        }

        /// <summary>
        /// FadeIn and FadeOut are empty, so the destroy flag RoomItem passes to FadeOut has no
        /// effect here.
        /// </summary>
        public override void FadeIn()
        {

        }

        public override void FadeOut(bool isNeedDestroy = false)
        {

        }

        public void RefreshView(RoomItemData itemData)
        {
            if (itemData == null)
            {                
                // Errors are logged and the method returns before anything is redrawn, so the card
                // keeps its previous content.
                Debug.LogError("RoomItemDetailView | RefreshView | roomItemData = null");
                return;
            }
            ApiModel.LocalRoomItemConfig roomItemConfig = itemData.roomItemConfig;
            if (roomItemConfig == null)
            {
                Debug.LogError("RoomItemDetailView | RefreshView | roomItemConfig = null");
                return;
            }

            // Sprites are loaded through the asset cache by the names in the config; colors are
            // copied straight from it.
            if (_Image_BG != null) { _Image_BG.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache(roomItemConfig.Name_Image_BG); }
            if (_Room_Text_Assets != null) { _Room_Text_Assets.color = roomItemConfig.Color_Room_Text_Assets; }
            if (_Image_Chip != null) { _Image_Chip.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache(roomItemConfig.Name_Image_Chip); }
            if (_Text_Buta != null) { _Text_Buta.color = roomItemConfig.Color_Text_Buta; }
            if (_Text_Chip_Number_Outline != null) { _Text_Chip_Number_Outline.effectColor = roomItemConfig.Color_Text_Chip_Number_Outline; }

            //Image_BG, Room_Text_Assets, Image_Chip, Text_Chip_Number, Text_Buta, Text_Population
            //服务器下发   大盲注，房间携带筹码下限，房间携带筹码上限，房间落座玩家当前总数，房间 状态

            AKBlindRoomInfo roomInfo = itemData.roomInfo;
            if (roomInfo == null)
            {                
                Debug.LogError("RoomItemDetailView | RefreshView | roomInfo = null");
                return;
            }

            // A locked room skips the chip check. Both flags then stay false and isReachCondition
            // stays false, so the lock and mask still show.
            bool isReachCondition = false;
            bool bIsOverflow = false;
            bool bIsFewChips = false;
            if (!roomInfo._isLocked)
            {
                long ownerChips = Manager.UserInfoManager.Instance()._selfBaseInfo._chipsCount;
                // Example: min 1000, max 5000, 800 chips gives bIsFewChips true, so
                // isReachCondition is false and the lock shows "Less_Chip". With min and max both
                // 2000 and 9000 chips, overflow stays false, so the room counts as reachable.
                bIsOverflow = (ownerChips > roomInfo._roomCarryMax && roomInfo._roomCarryMin != roomInfo._roomCarryMax) ? true : false;
                bIsFewChips = (ownerChips < roomInfo._roomCarryMin) ? true : false;

                if (roomInfo._roomCarryMax > 0)
                {
                    isReachCondition = (bIsFewChips || bIsOverflow) ? false : true;
                }
                else
                {
                    isReachCondition = bIsFewChips ? false : true;
                }
            }


            if (_Text_Lock != null)
            {
                // The label only changes when a flag is set. When neither is set, including every
                // locked room, it keeps its previous text. If both are set, "Less_Chip" wins
                // because it is written second.
                if (bIsOverflow == true)
                {
                    _Text_Lock.text = Manager.LocalizationManager.Instance().GetLocalizationText("More_Chip");
                }
                if (bIsFewChips == true)
                {
                    _Text_Lock.text = Manager.LocalizationManager.Instance().GetLocalizationText("Less_Chip");
                }
            }

            if (_Image_Lock != null)
            {
                // Shown when the chips fall outside the range or the room is locked; the mask
                // below uses the same test.
                _Image_Lock.gameObject.SetActive(!isReachCondition || roomInfo._isLocked);
            }
            else
            {
                Debug.LogError("RoomItemDetailView|_Image_Lock = null");
            }

            if (_Image_Mask != null)
            {                
                _Image_Mask.SetActive(!isReachCondition || roomInfo._isLocked);
            }
            else
            {
                Debug.LogError("RoomItemDetailView|_Image_Mask = null");
            }
           
            if (_Room_Text_Assets != null)
            {
                // Both limits are formatted from their decimal string before the range text is
                // chosen.
                string roomCarryMinString = Utils.FormatUtil.GetFormatSize(roomInfo._roomCarryMin.ToString());                
                string roomCarryMaxString = Utils.FormatUtil.GetFormatSize(roomInfo._roomCarryMax.ToString());
                
                // A fixed buy-in (min equals max) shows "Min " plus the minimum. Otherwise the
                // card shows "min-max" when a maximum exists, or "Min " plus the minimum when the
                // maximum is 0 or less.
                if (roomInfo._roomCarryMax > 0)
                {
                    if (roomInfo._roomCarryMin == roomInfo._roomCarryMax)
                    {
                        _Room_Text_Assets.text = Utils.StringBuilderHelper.GetPathString("Min ", roomCarryMinString);
                    }
                    else
                    {
                        _Room_Text_Assets.text = Utils.StringBuilderHelper.GetPathString(roomCarryMinString, "-", roomCarryMaxString);
                    }
                }
                else
                {
                    //未设置房间携带筹码上限
                    _Room_Text_Assets.text = Utils.StringBuilderHelper.GetPathString("Min ", roomCarryMinString);
                }
            }

            if (_Text_Chip_Number != null) { _Text_Chip_Number.text = Utils.FormatUtil.GetFormatSize(roomInfo._roomBlind.ToString()); }
           
            // Population runs last and repeats its own null checks on the room info and config.
            RefreshPopulation(itemData);
        }

        private void RefreshPopulation(RoomItemData itemData)
        {
            ApiModel.AKBlindRoomInfo roomInfo = itemData.roomInfo;
            ApiModel.LocalRoomItemConfig roomItemConfig = itemData.roomItemConfig;
            if (roomInfo == null || roomItemConfig == null)
            {
                return;
            }

            // Both the dot image and the text are needed; if either is missing the population line
            // is left untouched.
            if (_Image_Point != null && _Text_Population != null)
            {
                _Text_Population.color = roomItemConfig.Color_Player_Online_Count;
                PopulationState populationState = GetPopulationStateByFlag(roomInfo);
                // Becomes true only on the fallback path. There the text shows the raw online
                // count next to the player icon, tinted with Color_Player_Online_Count. With a
                // server hot flag, the text is the localized state name next to a green, yellow or
                // red dot tinted white.
                bool bIsServersFlag = false;
                if (populationState == PopulationState.None) //没有服务器下发 使用人数区分 
                {
                    bIsServersFlag = true;
                    populationState = GetPopulationState(roomInfo);
                }

                switch(populationState)
                {
                    case PopulationState.Fluent:
                        _Text_Population.text = bIsServersFlag ? roomInfo._onlineCount.ToString() : Manager.LocalizationManager.Instance().GetLocalizationText("Fluent");
                        string flunetSprite = bIsServersFlag ? roomItemConfig.Image_Player_Icon : roomItemConfig.Image_Point_Green;
                        _Image_Point.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache(flunetSprite);
                        break;
                    case PopulationState.Crowding:
                        _Text_Population.text = bIsServersFlag ? roomInfo._onlineCount.ToString() : Manager.LocalizationManager.Instance().GetLocalizationText("Crowding");
                        string crowdingSprite = bIsServersFlag ? roomItemConfig.Image_Player_Icon : roomItemConfig.Image_Point_Yellow;
                        _Image_Point.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache(crowdingSprite);
                        break;
                    case PopulationState.Fiery:
                        _Text_Population.text = bIsServersFlag ? roomInfo._onlineCount.ToString() : Manager.LocalizationManager.Instance().GetLocalizationText("Fiery");
                        string fierySprite = bIsServersFlag ? roomItemConfig.Image_Player_Icon : roomItemConfig.Image_Point_Red;
                        _Image_Point.sprite = Manager.AssetCacheManager.Instance().LoadSpriteWithCache(fierySprite);
                        break;
                }

                // Resizes the image to the sprite just loaded, since the player icon and the dots
                // can differ in size.
                _Image_Point.SetNativeSize();
                Color playerOntlineCountColor = bIsServersFlag ? roomItemConfig.Color_Player_Online_Count : Color.white;
                _Image_Point.color = playerOntlineCountColor;
            }
        }

        /// <summary>
        /// 房间热门标记
        /// </summary>
        private PopulationState GetPopulationStateByFlag(AKBlindRoomInfo roomInfo)
        {
            // A null room gives Fluent. Flags 1 to 3 map to the three states, and any other value,
            // 0 included, gives None and triggers the count fallback.
            PopulationState populationState = PopulationState.Fluent;
            if (roomInfo == null)
            {
                return populationState;
            }            
            switch(roomInfo._roomHotFlag)
            {
                case 1:
                    populationState = PopulationState.Fluent;
                    break;
                case 2:
                    populationState = PopulationState.Crowding;
                    break;
                case 3:
                    populationState = PopulationState.Fiery;
                    break;
                default:
                    populationState = PopulationState.None;
                    break;

            }
            return populationState;
        }

        /// <summary>
        /// 在线玩家人数区分
        /// </summary>
        private PopulationState GetPopulationState(AKBlindRoomInfo roomInfo)
        {
            if (roomInfo == null)
            {
                return PopulationState.Fluent;
            }

            // Bands: 0 to 99 is Fluent, 100 to 2999 is Crowding, 3000 and above is Fiery; for
            // example, 250 online gives Crowding. A negative count matches no band and ends as
            // Fluent.
            if (roomInfo._onlineCount >= 0 && roomInfo._onlineCount < 100)
            {                
                return PopulationState.Fluent;
            }
            else if (roomInfo._onlineCount >= 100 && roomInfo._onlineCount < 3000)
            {
                return PopulationState.Crowding;
            }
            else if (roomInfo._onlineCount >= 3000)
            {                
                return PopulationState.Fiery;
            }
            return PopulationState.Fluent;
        }

        private Color GetColorFromHexColor(string hexColor)
        {
            Color color = Color.white;
            ColorUtility.TryParseHtmlString(hexColor, out color);
            return color;
        }
    }
}
