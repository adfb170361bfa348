/*
 * Runs a byte array through the native NativeUtils routine. The managed bytes are copied into
 * unmanaged memory, and the native call writes a same-length output buffer. That buffer is then
 * copied back into a new managed array. Any exception is logged and yields null.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;

namespace VELLAVO.Utils
{
    public class NativeUtil : MonoBehaviour
    {
        //解加密
        [DllImport("NativeUtils")]
        public extern static IntPtr DecodeBytes(IntPtr pOrigin, int length,IntPtr outData);

        //数据解码
        public static byte[] DecodeBytes(byte[] pOrigin)
        {
            try
            {
                // A null array throws here, ends in the catch and returns null.
                var size = pOrigin.Length;
                Debug.LogFormat("DecodeBytes origin length = {0}", size); 
                IntPtr result = Marshal.AllocHGlobal(size);
                Debug.Log("DecodeBytes3");
                Marshal.Copy(pOrigin, 0, result, size); 
                Debug.Log("DecodeBytes4");

                // The output buffer is the same size as the input, so the decoded result must be
                // the same length as the original.
                var byteResult = Marshal.AllocHGlobal(size);
                // The returned pointer is ignored; only the outData buffer is read.
                DecodeBytes(result, size, byteResult);
                Debug.Log("DecodeBytes5");

                Marshal.FreeHGlobal(result);
                Debug.Log("DecodeBytes6");

                var decodedBytes = new byte[size];
                Marshal.Copy(byteResult, decodedBytes, 0, size);
                Debug.Log("DecodeBytes7");
                Marshal.FreeHGlobal(byteResult);
                Debug.Log("DecodeBytes8");
                return decodedBytes;
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("DecodeBytes failed. ex:{0}", ex);
                return null;
            }
        }
    }
}
