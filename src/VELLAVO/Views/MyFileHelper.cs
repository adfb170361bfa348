/*
 * Turns recorded API messages, one JSON object per line of a file, into TmEvent objects.
 * ReadFileToList reads the file line by line and passes each line to makeEvent. makeEvent builds
 * the typed parameter object for the API name found in the message and moves a join event off the
 * local player's seat.
 */
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.impl;
using System.IO;
using VELLAVO.ApiModel;
using System.Text;
using System.Collections;

using UnityEngine;
using MiniJSON;
namespace VELLAVO.Views
{
    public class MyFileHelper
    {
        /// <summary>
        /// The seat taken by the local player; a player join event read with this seat is moved to
        /// the next seat.
        /// </summary>
        public static int _MySelfSeatId = 0;
        public static TmEvent makeEvent(string strJson)
        {
            try
            {
                // Expects an object with the API name under "a" and an optional parameter payload
                // under "p"; input that is not such an object throws and ends in the catch, which
                // returns null.
                IDictionary msgDic = Json.Deserialize(strJson) as IDictionary;
                string apiName = msgDic["a"] as string;
                IApiParameter iApiParameter = null;
                if (msgDic.Contains("p") && msgDic["p"] != null)
                {
                    object iApiParameterObject = ApiParameterBuilder.BuilderParameter(apiName);
                    iApiParameter = iApiParameterObject as IApiParameter;
                    if (iApiParameter == null)
                    {
                        Debug.LogErrorFormat("{0} build api: {1}  parameter failed", DateTime.Now.TimeOfDay, apiName);
                    }
                }
                // A parameter that fails to parse is only logged; the event is still returned with
                // that parameter object.
                if (iApiParameter != null && !iApiParameter.FromObject(msgDic["p"]))
                {
                    Debug.LogErrorFormat("{0} parse api: {1}  parameter failed", DateTime.Now.TimeOfDay, apiName);
                }

                if(iApiParameter is AKPlayerJoin)
                {
                    var node = iApiParameter as AKPlayerJoin;
                    // With the default _MySelfSeatId of 0, a join recorded at seat 0 becomes seat
                    // 1, while a join at seat 2 stays at 2.
                    if(node._seatID == _MySelfSeatId)
                    {
                        node._seatID += 1;
                    }
                }

                return new TmEvent() { type = apiName, data = iApiParameter };
            }
            catch(Exception ex)
            {
                Debug.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Produces one entry per line in file order; a line that makeEvent cannot turn into an
        /// event is added as a null entry. A path that cannot be opened throws out of this method,
        /// because nothing here catches it.
        /// </summary>
        public static List<TmEvent> ReadFileToList(string filePath)
        {
            List<TmEvent> apiEvtList = new List<TmEvent>();
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs, Encoding.Default);

            // Puts the stream back at the start before the reader reads its first line.
            fs.Seek(0, System.IO.SeekOrigin.Begin);
            string lineStr = String.Empty;
            int i = 0;
            while ((lineStr = sr.ReadLine()) != null)
            {                
                ++i;
              
                TmEvent evt = makeEvent(lineStr);
                apiEvtList.Add(evt);
            }
            fs.Flush();
            fs.Close();
            sr.Close();
            return apiEvtList;
        }
                        
    }
}
