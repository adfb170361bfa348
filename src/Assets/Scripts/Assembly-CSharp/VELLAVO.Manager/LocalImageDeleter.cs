using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Utils;


namespace VELLAVO.Manager
{
	/// <summary>
	/// 本地图片删除管理器
	/// <c>
	/// 整体逻辑：遍历本地所有图片，进入游戏进行一次初始化处理，超过每种类型的限时限量的文件删除，之后有新的文件生成时判断是否超限，超过则删除.
	/// </c>
	/// </summary>
	public class LocalImageDeleter
	{
        /// <summary>
        /// Becomes true when the startup cleanup task ends, whether it succeeded or failed.
        /// </summary>
        public static bool IsInitDeletorFinish()
        {
			return m_IsInitDeletorFinish;
        }
		/// <summary>
		/// Asynchronously check to delete local cached image while init.
		/// </summary>
		public static void AsyncCheckToDeleteCacheImgFileWhileInit ()
		{
			// Reset before the task starts, so callers see false until its continuation runs.
			m_IsInitDeletorFinish = false;
			AsyncInitDeleteCacheFileDelegate func = new AsyncInitDeleteCacheFileDelegate(DoCheckToDeleteCacheImgFileAccordingTime);
			// delegates have no BeginInvoke/EndInvoke on .NET: a task carries the same call and state
			System.Threading.Tasks.Task.Factory.StartNew(s => func(), func).ContinueWith(OnAsyncCallBack);
		}
		/// <summary>
		/// Asynchronously delete cache image file according type and out of limit.
		/// </summary>
		public static void AsyncDeleteCacheImgFileAccordingOutLimit (EM_LocalLoaderType pType,int pLimit)
		{
			AsyncDeleteCacheFileOverLimitDelegate func = new AsyncDeleteCacheFileOverLimitDelegate(DeleteFileOverCountLimit);					
			// The state is null, so OnAsyncCallBack ignores this task and never sets the init
			// flag.
			System.Threading.Tasks.Task.Factory.StartNew(s => func(pType,pLimit), null).ContinueWith(OnAsyncCallBack);
		}

		/// <summary>
		/// Do the check to delete cache image file according time.
		/// </summary>
		private static void DoCheckToDeleteCacheImgFileAccordingTime ()
		{
			// Age limits in days per type; files of type None are treated like activity images.
			DeleteFileAccordingTypeAndDate(EM_LocalLoaderType.ActivityImg,7);
			DeleteFileAccordingTypeAndDate(EM_LocalLoaderType.ItemImg,30);
			DeleteFileAccordingTypeAndDate(EM_LocalLoaderType.HeadImg,3);
			DeleteFileAccordingTypeAndDate(EM_LocalLoaderType.FeedBackImg,60);
			DeleteFileAccordingTypeAndDate(EM_LocalLoaderType.None,7);
		}

		/// <summary>
		/// Raises the async call back event.
		/// </summary>
		/// <param name="result">Result.</param>
		private static void OnAsyncCallBack (IAsyncResult result)
		{
			// A Task is an IAsyncResult whose AsyncState is the state given to StartNew. Only the
			// startup task passes a delegate there.
			AsyncInitDeleteCacheFileDelegate func = result.AsyncState as AsyncInitDeleteCacheFileDelegate;
			if(null != func)
			{
				var task = (System.Threading.Tasks.Task)result;
				if (task.IsFaulted)
				{
					Debug.LogException(task.Exception);
				}
				m_IsInitDeletorFinish = true;
			}
		}

		#region Delete logic
		/// <summary>
		/// Deletes the file according type and date.
		/// </summary>
		/// <param name="pType">P type.</param>
		/// <param name="pDayCompareVal">P day compare value.</param>
		private static void DeleteFileAccordingTypeAndDate (EM_LocalLoaderType pType,int pDayCompareVal)
		{
			string paramPath = LocalImageLoader.GetInstance().ParseDirectoryPathWithType(pType);
			if(Directory.Exists(paramPath))
			{
				// One failing delete ends the loop, so the remaining files in that folder wait for
				// the next run.
				try
				{
					string[] filePaths = Directory.GetFiles(paramPath);
					foreach (var path in filePaths)
					{
						// Age is measured from last access time.
						DateTime lastWriteTime = File.GetLastAccessTime(path);

						TimeSpan testTimeWrite = DateTime.Now - lastWriteTime;
						// Whole days, truncated: a file accessed 6 days 23 hours ago gives 6 and
						// survives a limit of 7.
						int compareWithNow = testTimeWrite.Days;

                        if (pDayCompareVal <= compareWithNow)
						{
							File.Delete(path);
						}
					}
				}
				catch (Exception pE)
				{
					Debug.LogException(pE);
				}
			}
		}

		/// <summary>
		/// Deletes the files of the type that are over the count limit.
		/// </summary>
		/// <param name="pType">P type.</param>
		/// <param name="pMaxCount">P max count.</param>
		private static void DeleteFileOverCountLimit (EM_LocalLoaderType pType,int pMaxCount)
		{
			string paramPath = LocalImageLoader.GetInstance().ParseDirectoryPathWithType(pType);
			if(Directory.Exists(paramPath))
			{
				string[] filePaths = Directory.GetFiles(paramPath);
				int fileCount = filePaths.Length;
				if(fileCount > pMaxCount)
				lock (m_ListSortfile)
				{
					m_ListSortfile.Clear ();
					for (int i=0; i<filePaths.Length; i++) {
						m_ListSortfile.Add (filePaths [i]);
					}
					m_ListSortfile.Sort (m_Compare);
					// Example: 8 files with a limit of 5 deletes indices 7, 6 and 5, the three
					// least recently accessed.
					for (int i = fileCount-1  ; i >= pMaxCount; i--)
					{
						string tempPath = m_ListSortfile[i];
						try
						{
							File.Delete(tempPath);
						}
						catch (Exception pE)
						{
							Debug.LogException(pE);
						}
					}
				}
			}
		}

		/// <summary>
		/// Deletes the directory of the type.
		/// </summary>
		/// <param name="pType">P type.</param>
		private static void DeleteDirectoryWithType (EM_LocalLoaderType pType)
		{
			string paramPath = LocalImageLoader.GetInstance().ParseDirectoryPathWithType(pType);
			if(Directory.Exists(paramPath))
			{
				// The folder must be empty; a folder that still holds files makes Directory.Delete
				// throw.
				Directory.Delete(paramPath);
			}
		}

		#endregion

		#region Member data
		private static CompareFileWithAccessTime m_Compare = new CompareFileWithAccessTime ();
		private static List<string> m_ListSortfile = new List<string> ();
		private static bool m_IsInitDeletorFinish = false;
		#endregion

		#region inner entity & db
		/// <summary>
		/// The async entity delete cache file method - According to Limit
		/// </summary>
		public delegate void AsyncDeleteCacheFileOverLimitDelegate(EM_LocalLoaderType pType,int pLimit);
		/// <summary>
		/// The async entity delete cache file method - According to time
		/// </summary>
		public delegate void AsyncInitDeleteCacheFileDelegate();
		#endregion
	}

	// the most recently used first: what is over the limit, at the end, is the least used
	public class CompareFileWithAccessTime:IComparer<string>
	{
		/// <summary>
		/// Orders by descending last access time; equal times compare as 0.
		/// </summary>
		public int Compare (string x, string y)
		{
			long xTime = File.GetLastAccessTime (x).ToFileTime();		
			long yTime = File.GetLastAccessTime (y).ToFileTime();
			if (xTime > yTime)
				return -1;
			else if (xTime < yTime)
				return 1;
	        return 0;
		}

	}
}
