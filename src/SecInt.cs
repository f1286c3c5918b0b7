/*
 * Masks an int by XORing it with a key. Every explicit read re-keys the value at random, as
 * SecFloat does.
 */
using System;
using UnityEngine;

public class SecInt
{
	private const float kMaxRandSeed = 2.1474836e+09f;

	private int mValue;
	private int mKey = -1;

	public SecInt()
	{
		this.mValue = 0 ^ this.mKey;
	}

	public SecInt(int var)
	{
		this.mValue = (var ^ this.mKey);
	}

	private void MakeDefault()
	{
		int num = this.mValue ^ this.mKey;
		// The decoded value is taken out first, so the new key only changes how it is stored.
		this.mKey = (int)(UnityEngine.Random.value * SecInt.kMaxRandSeed);
		this.mValue = (num ^ this.mKey);
	}

	public static implicit operator SecInt(int i)
	{
		return new SecInt(i);
	}

	public static explicit operator int(SecInt si)
	{
		si.MakeDefault();
		return si.mValue ^ si.mKey;
	}
}
