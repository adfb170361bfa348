/*
 * Stores the current user's message-center messages and feedback entries in a local SQLite file,
 * location.db under persistentDataPath, through SQLiteHelper. Instance() creates the single
 * manager and starts AsyncInit, which copies the bundled database out of the app package when the
 * file is missing. AsyncInit then opens the file and creates both tables on a thread-pool task;
 * _db stays null and IsInited false until that task finishes, so callers must wait for IsInited
 * before any read or write. Each row keeps a few key columns plus the whole item serialized as
 * JSON in _msgContent, and reads rebuild items from that JSON. Rows are tagged with the _userID
 * from UserInfoManager, which must be set before these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using VELLAVO.Utils;
using UnityEngine;
using System.IO;
using MiniJSON;
using System.Text;
using VELLAVO.ApiModel;
using Mono.Data.Sqlite;

namespace VELLAVO.Manager
{
    class DBManager{
        /// <summary>
        /// Table names shared by every query; CreatTable creates both tables.
        /// </summary>
        public static class TableName
        {
            public const string message = "Message";
            
            public const string feedback = "feedback";
        }
        private SQLiteHelper _db;
        /// <summary>
        /// Written by the pool-thread task once Init returns and read from other threads through
        /// IsInited, hence volatile.
        /// </summary>
        private volatile bool _bInited;
        public bool IsInited { get { return _bInited; } }

        private static DBManager _instance;

        /// <summary>
        /// The first call copies the file on the caller's thread before returning; only opening the
        /// database and creating the tables run in the background.
        /// </summary>
        public static DBManager Instance()
        {
            if (_instance == null)
            {
                _instance = new DBManager();
                _instance.AsyncInit();
            }
            return _instance;
        }
        private List<FeedbackMsgInfo> allFeedbackMsglist = new List<FeedbackMsgInfo>();
        private Dictionary<int, int> dicFeedbackMsgIdInfo = new Dictionary<int, int>();
        void AsyncInit(){
            string filePath = Application.persistentDataPath + "/location.db";
            if (!File.Exists(filePath))
            {
                WWW newdb = new WWW("jar:file://" + Application.dataPath + "!/assets/" + "location.db");
                // Spins the calling thread until WWW finishes, so the bytes are complete before
                // the file is written.
                while (!newdb.isDone) { }
                File.WriteAllBytes(filePath, newdb.bytes);
            }
            // If Init throws, _bInited is never set and the exception stays inside the task, so
            // IsInited remains false.
            AsyncInitDelegate asyncInit = new AsyncInitDelegate(Init);
            // delegates have no BeginInvoke on .NET: the same work on a pool thread
            System.Threading.Tasks.Task.Run(() => { asyncInit(filePath); _bInited = true; });
        }
        void OnAsyncInitCallBack(IAsyncResult result)
        {
            ((AsyncInitDelegate)result.AsyncState).EndInvoke(result);
            _bInited = true;
        }
        public delegate void AsyncInitDelegate(string filePath);

        void Init(string filePath)
        {
            Debug.Log("DBManager.Init");
            string dbName = filePath;
            // Normally already present, because AsyncInit copied the file before starting this
            // task; otherwise the loop below repeats that copy.
            if (!File.Exists(dbName))
            {
                WWW newdb = new WWW("jar:file://" + Application.dataPath + "!/assets/" + "location.db");
                while (true)
                {
                    if (newdb.isDone)
                    {
                        File.WriteAllBytes(dbName, newdb.bytes);
                        break;
                    }
                }
            }
            // Mono.Data.Sqlite connection string naming the database file path.
            _db = new SQLiteHelper("URI=file:" + dbName);
            CreatTable();
        }

        void CreatTable()
        {
            // The message columns in this order are also the order in which InsertInto receives
            // values in SaveAllSysMsg and InsertIntoSysMsg, so changing one means changing the
            // others.
            _db.CreateTable(TableName.message, new string[] { "_userID", "_msgID", "_msgType", "_msgState", "_msgContent", "_time" },
                                        new string[] { "TEXT", "TEXT", "TEXT", "TEXT", "TEXT", "INTEGER" });
            _db.CreatTableWithPrimaryKey(TableName.feedback, new string[] { "_userID", "_itemType", "_msgContent", "_time" },
                                        new string[] { "TEXT", "TEXT", "TEXT", "INTEGER" });
        }



        /// <summary>
        /// Removes the current user's rows from both tables; other users' rows stay.
        /// </summary>
        public void CleanCache()
        {
            _db.Delete(TableName.message, new string[] { "_userID" }, new string[] { UserInfoManager.Instance()._selfBaseInfo._userID });
            _db.Delete(TableName.feedback, new string[] { "_userID" }, new string[] { UserInfoManager.Instance()._selfBaseInfo._userID });
        }

        /// <summary>
        /// A row is deleted only when user, message ID and timestamp all match.
        /// </summary>
        public void DeleteMessage(MessageCenterMsgItemData data)
        {
            _db.Delete(TableName.message, new string[] { "_userID", "_msgID", "_time" },
                                        new string[] { UserInfoManager.Instance()._selfBaseInfo._userID, data._msgID,data._msgTimestamp});
        }


        public List<MessageCenterMsgItemData> GetMessageList()
        {
            List< MessageCenterMsgItemData > result = new List<MessageCenterMsgItemData>();
            SqliteDataReader reader = null;
            try
            {
                // The user ID is escaped by doubling single quotes before it goes inside the
                // quoted literal, and a null ID becomes an empty string. Results are sorted by
                // _msgType descending as text, then by _time with the newest first.
                string sql = StringBuilderHelper.GetPathStringFormat("{0}{1}{2}{3}{4}",
                                                                "SELECT _msgContent FROM ", TableName.message,
                                                                " WHERE _userID = '", (UserInfoManager.Instance()._selfBaseInfo._userID ?? string.Empty).Replace("'", "''"),
                                                                "' order by _msgType desc,_time desc");

                reader = _db.ExecuteQuery(sql);
                while (reader.Read())
                {
                    MessageCenterMsgItemData msgData = new MessageCenterMsgItemData();
                    IDictionary msgDict = Json.Deserialize(reader.GetString(reader.GetOrdinal("_msgContent"))) as IDictionary;
                    // Rows whose JSON doesn't rebuild into an item are skipped. If reading throws,
                    // the items read so far are still returned.
                    if (msgData.FromDictionary(msgDict))
                    {
                        result.Add(msgData);
                    }  
                }
                reader.Close();
                reader = null;
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("read db failed:{0}", e);
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
            }
            return result ;
        }

        #region p_message
        public void SetMessageIsRead(MessageCenterMsgItemData msg)
        {
            Debug.Log("DBManager.SetMessageIsRead.updateDB");
            if (msg == null)
                return;

            // The set values go through QuoteLiteral, while the match values _msgID and _time are
            // passed unquoted. The match is not limited to the current user.
            _db.UpdateInto(TableName.message,
                new string[] { "_msgState", "_msgContent" },
                new string[] { QuoteLiteral(msg._msgStatus), QuoteLiteral(Json.Serialize(msg.ToDictionary())) },
                new string[] { "_msgID", "_time" },
                new string[] { msg._msgID, msg._msgTimestamp });

        }
        public void SetMessageAsSysMsg(MessageCenterMsgItemData msg)
        {
            Debug.Log("DBManager.SetMessageIsRead.updateDB");
            if (msg == null)
                return;

            // Same match as SetMessageIsRead, here rewriting _msgType and the stored JSON.
            _db.UpdateInto(TableName.message,
                new string[] { "_msgType", "_msgContent" },
                new string[] { QuoteLiteral(msg._msgType), QuoteLiteral(Json.Serialize(msg.ToDictionary())) },
                new string[] { "_msgID", "_time" },
                new string[] { msg._msgID, msg._msgTimestamp });

        }
        public void SaveAllSysMsg(List<MessageCenterMsgItemData> msgList)
        {
            if (msgList == null)
                return;
            // Clears the whole Message table for every user before inserting, so afterwards the
            // table holds only this list's items.
            _clearSystemMsg();
            for (int i = 0; i < msgList.Count; i++)
            {
                MessageCenterMsgItemData item = msgList[i];
                if(item!=null)
                {
                    // Escapes the item's own _msgContent in place, so the caller's object keeps
                    // the escaped text and the JSON stored below contains it.
                    item._msgContent = _db.SqliteEscape(item._msgContent);

                    _db.InsertInto(TableName.message,
                        new string[] { UserInfoManager.Instance()._selfBaseInfo._userID
                            , item._msgID
                            , item._msgType
                            , item._msgStatus
                            , Json.Serialize(item.ToDictionary())
                            ,item._msgTimestamp
                        });

                }
            }
        }
        private void _clearSystemMsg()
        {
            // There is no WHERE clause, so every row goes regardless of _userID.
            string sql = "delete from Message";
            _db.ExecuteQuery(sql);
        }
        public void InsertIntoSysMsg(MessageCenterMsgItemData msg)
        {

            // msg must not be null; its content is escaped in place, as in SaveAllSysMsg.
            msg._msgContent = _db.SqliteEscape(msg._msgContent);

            _db.InsertInto(TableName.message,
                            new string[] {  UserInfoManager.Instance()._selfBaseInfo._userID
                                            ,msg._msgID
                                            ,msg._msgType
                                            ,msg._msgStatus
                                            , Json.Serialize(msg.ToDictionary())
                                            ,msg._msgTimestamp
                                         });
        }
        #endregion
        #region p_feedback

        /// <summary>
        /// Rewrites the player feedback row (_itemType '0') whose _time equals the given value,
        /// setting new content and moving its _time to _newestTime. Leaving _newestTime out keeps
        /// the time, so a row at _time "100" stays at 100. The update is not limited to the current
        /// user.
        /// </summary>
        public void SetFeedBackMsgState(string _time, string msgContent, string _newestTime = "")
        {
            if (string.IsNullOrEmpty(_newestTime)) _newestTime = _time;
            _db.UpdateInto(TableName.feedback,
                           new string[] { "_msgContent", "_time" },
                           new string[] { QuoteLiteral(msgContent), _newestTime },
                           new string[] { "_time", "_itemType" },
                           new string[] { _time, "'0'" });

        }
        public void SaveFeedBack(FeedbackMsgInfo info)
        {
            if (info == null)
                return;

            // An itemType of "0" marks a player message and anything else a system message, and a
            // null itemType throws here. The stored _itemType comes from the nested info's
            // m_itemType, not from info.itemType.
            if (info.itemType.Equals("0"))
            {

                if (info.m_playerMsgInfo == null) return;
                FeedBackPlayerMsgInfo playerInfo = info.m_playerMsgInfo;
                _db.InsertIntoSpecific(TableName.feedback,
                                  new string[] { "_userID", "_itemType", "_msgContent", "_time" },
                                  new string[] { UserInfoManager.Instance()._selfBaseInfo._userID
                                                 ,playerInfo.m_itemType
                                                 , Json.Serialize(playerInfo.ToDictionary())
                                                 ,playerInfo._time
                });
            }
            else
            {
                if (info.m_SysMsgInfo == null) return;
                FeedbackSystemMsgInfo systeminfo = info.m_SysMsgInfo;
                _db.InsertIntoSpecific(TableName.feedback,
                                  new string[] { "_userID", "_itemType", "_msgContent", "_time" },
                                  new string[] { UserInfoManager.Instance()._selfBaseInfo._userID
                                                 ,systeminfo.m_itemType
                                                 , Json.Serialize(systeminfo.ToDictionary())
                                                 ,systeminfo._time
                                              });
            }
        }
        /// <summary>
        /// Returns the shared list field itself, so the next call clears a list a caller may still
        /// hold.
        /// </summary>
        public List<FeedbackMsgInfo> GetFeedBackAll()
        {
            //记录返回的数据
            if (allFeedbackMsglist == null)
            {
                allFeedbackMsglist = new List<FeedbackMsgInfo>();
            }
            else
            {
                allFeedbackMsglist.Clear();
            }
            if (dicFeedbackMsgIdInfo == null)
            {
                dicFeedbackMsgIdInfo = new Dictionary<int, int>();
            }
            else
            {
                dicFeedbackMsgIdInfo.Clear();
            }
            SqliteDataReader reader = null;
            // num is the 1-based position of each row read, counted even for rows later skipped
            // for bad JSON. dicFeedbackMsgIdInfo maps that position to the row's id for the trim
            // below.
            int num = 0;
            int nid = -1;
            //记录要保存的数目
            int TipNum = 20;
            try
            {
                reader = _db.SelectWhere(TableName.feedback,
                                         new string[] { "_itemType", "_msgContent", "id"},
                                         new string[] { "_userID" },
                                         new string[] { "=" },
                                         new string[] { UserInfoManager.Instance()._selfBaseInfo._userID });
                while (reader.Read())
                {
                    num++;
                    // Reads the table's integer id column, which DeleteFeedbackMsg later compares
                    // against.
                    nid =reader.GetInt32(reader.GetOrdinal("id"));
                    dicFeedbackMsgIdInfo.Add(num,nid);
                    FeedbackMsgInfo info = new FeedbackMsgInfo();
                    IDictionary dict = Json.Deserialize(reader.GetString(reader.GetOrdinal("_msgContent"))) as IDictionary;
                    if (dict != null)
                    {
                        info.itemType = reader.GetString(reader.GetOrdinal("_itemType"));
                        if (info.itemType == "0")
                        {
                            info.m_playerMsgInfo = new FeedBackPlayerMsgInfo();
                            if (info.m_playerMsgInfo.FromDictionary(dict))
                            {
                                allFeedbackMsglist.Add(info);
                            }
                        }
                        else
                        {
                            info.m_SysMsgInfo = new FeedbackSystemMsgInfo();
                            if (info.m_SysMsgInfo.FromDictionary(dict))
                            {
                                allFeedbackMsglist.Add(info);
                            }
                        }
                    }
                }
                reader.Close();
                reader = null;
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("read db failed:{0}", e);
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
            }
            // Keeps the last 20 entries. With 25 entries dd is 5: the first five are dropped from
            // the list, and this user's rows with an id up to the id at position 5 are deleted.
            // The trim also applies to a partial list left by a read error.
            if(allFeedbackMsglist.Count>TipNum)
            {
                int dd = allFeedbackMsglist.Count - TipNum;
                allFeedbackMsglist.RemoveRange(0, dd);
                dicFeedbackMsgIdInfo.TryGetValue(dd,out nid);
                DeleteFeedbackMsg(nid.ToString());
            }
            return allFeedbackMsglist;
        }
        private void DeleteFeedbackMsg(string id)
        {
            if (string.IsNullOrEmpty(id)) return;
            // Uses the Delete overload that takes operators, deleting where _userID equals the
            // current user and id <= the given id, so every row up to and including that id goes.
            _db.Delete(TableName.feedback, new string[] { "_userID", "id" },
                                            new string[] {"=","<=" },
                                            new string[] { UserInfoManager.Instance()._selfBaseInfo._userID, id });
        }
        #endregion

        /// <summary>
        /// Wraps a value as an SQL string literal, doubling embedded quotes, so it's becomes
        /// 'it''s'; null becomes ''.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        private void DeleteOverdueMessage()
        {
            // Deletes message rows of every user whose _time is below the current UTC timestamp
            // minus 2592000. Rows exactly at the cutoff stay.
            int currentTimestamp = FormatUtil.GetUTCTimestamp();

            currentTimestamp -= 2592000;
            _db.Delete(TableName.message, new string[] { "_time", },
                                        new string[] { "<", }, new string[] { currentTimestamp.ToString() });

        }
    }


}
