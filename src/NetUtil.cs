using UnityEngine;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;

public class NetUtil
{
    // 통신 순서를 기록하는 용도, 딱 한번만 엔트리 메소드에서 업데이트한다
    private static int mRequestSeq = 0;
    /// <summary>
    /// 기본 body tag 생성 
    /// </summary>
    /// <param name="cmd">통신 command number</param>
    /// <returns>cmd, kakao_id, session, user_no tag가 모두 쓰여진 상태의 JsonWriter 리턴</returns>
    public static LitJson.JsonWriter GetDefaultJsonWriter(int cmd, bool use_retry = false)
    {
        cUserInfo info = GlobalData.Instance.UserInfo;

        LitJson.JsonWriter writer = new LitJson.JsonWriter();

        writer.WriteObjectStart();
        writer.WritePropertyName("version"); writer.Write(GlobalData.Version);
        writer.WritePropertyName("cmd"); writer.Write(cmd);
        writer.WritePropertyName("kakao_id"); writer.Write(info.mKakaoId);
        writer.WritePropertyName("user_no"); writer.Write(info.mUserNo);
        writer.WritePropertyName("session"); writer.Write(info.mSession);
        if (use_retry)
        {
            writer.WritePropertyName("retry_type"); writer.Write((int)cNetworkManager.ERetryType.ForceRetry);
            writer.WritePropertyName("retry_seq"); writer.Write(mRequestSeq += 1);
        }
        else
        {
            writer.WritePropertyName("retry_type"); writer.Write((int)cNetworkManager.ERetryType.NoRetry);
        }
        return writer;
    }

    public static byte[] CompressSharpZipLib(byte[] input, int buf_sz = 1024)
    {
        Deflater defer = new Deflater();
        defer.SetLevel(Deflater.BEST_COMPRESSION);
        defer.SetInput(input);
        defer.Finish();
        byte[] rtn_array;
        using (MemoryStream oMS = new MemoryStream(input.Length))
        {
            int outputByteCount;
            byte[] output = new byte[buf_sz];
            while (!defer.IsFinished)
            {
                outputByteCount = defer.Deflate(output);
                oMS.Write(output, 0, outputByteCount);
            }

            rtn_array = oMS.ToArray();
        }

        return rtn_array;
    }

    public static byte[] DecompressSharpZipLib(byte[] input)
    {
        Inflater inflater = new Inflater();
        inflater.SetInput(input);

        byte[] outputBuffer = new byte[1024];
        byte[] rHold = new byte[1];
        int outputByteCount;
        MemoryStream oMS = new MemoryStream(input.Length);

        try
        {
            while (!inflater.IsFinished)
            {
                outputByteCount = inflater.Inflate(outputBuffer);
                if (outputByteCount == 0 && !inflater.IsFinished && (inflater.IsNeedingInput || inflater.IsNeedingDictionary))
                    throw new EndOfStreamException("Compressed data ended before the end of stream");
                oMS.Write(outputBuffer, 0, outputByteCount);
            }
            rHold = oMS.ToArray();
        }
        catch (System.Exception e)
        {
#if UNITY_EDITOR
			Debug.LogError("DecompressSharpZipLib We've got an Error message : " + e.Message);
#endif
        }
        finally
        {
            if (oMS != null)
                oMS.Dispose();
        }
        return rHold;
    }
}
