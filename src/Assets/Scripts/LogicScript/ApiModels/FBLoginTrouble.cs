/*
 * Reads one integer code under key a and turns it into a yes-or-no login trouble marker.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VELLAVO.ApiModel
{
	public class FBLoginTrouble : ApiParameter
	{
		public bool _isFBLoginTrouble { get; set; }

		public override bool FromDictionary(IDictionary dict)
		{
			try
			{
				// Reset first so that an exception while reading leaves false. Codes above 0 mean
				// true; 0 or negative codes mean false.
				_isFBLoginTrouble = false;
				int code = ApiParamHelper.GetIntFromIDict(dict, "a");

				_isFBLoginTrouble = code > 0;
				return true;
			}
			catch(Exception ex)
			{
				Debug.LogException(ex);
				return false;
			}
		}
	}
}
