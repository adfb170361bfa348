/*
 * Holds the data a personal-info view is opened with: where it was opened from, the user's
 * identity and look, and edit and refresh flags. Clear puts every field back to its default.
 * CopyFrom overwrites only the identity and appearance fields from a joined-player record, so the
 * source type, flags, chip count and fadeout event name keep their values.
 */
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
  public class PersonalShowFromInfo
  {
    public string _fadeoutFollowEventName = "";
    public PersonalShowFromType _showViewFromType;
    public string _userID = "";
    public bool _isEdit;
    public bool _needRefreshData = true;
    public long _roomCarryChipsCount;
    public string _modelID = string.Empty;
    public string _modelName;
    public string _avatarID = string.Empty;
    public string _sex = "0";
    public string _imgUrl = "";
    public string _userName = "";

    public void Clear()
    {
      this._showViewFromType = PersonalShowFromType.FromHallSelfInfo;
      this._fadeoutFollowEventName = "";
      this._userID = "";
      this._isEdit = false;
      this._needRefreshData = true;
      this._roomCarryChipsCount = 0L;
      this._modelID = string.Empty;
      // After Clear this is an empty string, while a new instance starts with null.
      this._modelName = "";
      this._avatarID = string.Empty;
      this._sex = "0";
      this._imgUrl = "";
      this._userName = "";
    }

    public void CopyFrom(AKPlayerJoin curPlayer)
    {
      // A null player leaves every field as it was.
      if (curPlayer == null)
        return;
      this._userID = curPlayer._userID;
      this._userName = curPlayer._userName;
      this._imgUrl = curPlayer._userImage;
      this._sex = curPlayer._userSex;
      this._modelID = curPlayer._userModelID;
      this._modelName = curPlayer._userModelName;
      this._avatarID = curPlayer._userSkinID;
    }
  }
}
