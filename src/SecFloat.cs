/*
 * Holds a float as its raw bit pattern XORed with a key, so the field never contains the plain
 * value. Bits move between float and int through one static stream shared by a writer and a
 * reader. Init must run before any instance is built or read, or those static fields are null.
 * Every explicit read picks a new random key and re-masks the bits before decoding them.
 */
using System;
using System.IO;
using UnityEngine;

public class SecFloat
{
	private const float kMaxRandSeed = 2.1474836e+09f;

	private int mValue;
	private static MemoryStream gSecFloatMemoryStream;
	private static BinaryWriter gSecFloatBinaryWriter;
	private static BinaryReader gSecFloatBinaryReader;
	/// <summary>
	/// The field initializer runs before the constructor body, so constructors mask with -1 and
	/// flip every bit.
	/// </summary>
	private int mKey = -1;

	public SecFloat()
	{
		this.mValue = SecFloat.f2i(0f) ^ this.mKey;
	}

	public SecFloat(float var)
	{
		this.mValue = (SecFloat.f2i(var) ^ this.mKey);
	}

	private void MakeDefault()
	{
		int num = this.mValue ^ this.mKey;
		this.mKey = (int)(UnityEngine.Random.value * SecFloat.kMaxRandSeed);
		this.mValue = (num ^ this.mKey);
	}

	public static void Init()
	{
		SecFloat.gSecFloatMemoryStream = new MemoryStream();
		SecFloat.gSecFloatBinaryWriter = new BinaryWriter(SecFloat.gSecFloatMemoryStream);
		SecFloat.gSecFloatBinaryReader = new BinaryReader(SecFloat.gSecFloatMemoryStream);
	}

	private static int f2i(float var)
	{
		// Rewinding before the write and again before the read reuses the same first four bytes on
		// every call.
		SecFloat.gSecFloatMemoryStream.Position = 0L;
		SecFloat.gSecFloatBinaryWriter.Write(var);
		SecFloat.gSecFloatMemoryStream.Position = 0L;
		return SecFloat.gSecFloatBinaryReader.ReadInt32();
	}

	private static float i2f(int var)
	{
		SecFloat.gSecFloatMemoryStream.Position = 0L;
		SecFloat.gSecFloatBinaryWriter.Write(var);
		SecFloat.gSecFloatMemoryStream.Position = 0L;
		return SecFloat.gSecFloatBinaryReader.ReadSingle();
	}

	public static implicit operator SecFloat(float i)
	{
		return new SecFloat(i);
	}

	public static explicit operator float(SecFloat si)
	{
		// Reading changes the instance: the stored int differs afterwards, but the decoded value
		// stays the same.
		si.MakeDefault();
		return SecFloat.i2f(si.mValue ^ si.mKey);
	}
}
