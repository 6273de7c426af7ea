/*
 * Keeps an int XOR-masked with a random key that is replaced on every write, so the raw field
 * never holds the plain value.
 */
using UnityEngine;

public class SecureInt
{
	private int raw;
	private int key;
	
	private void SetValue(int value)
	{
		key = Random.Range(int.MinValue, int.MaxValue);
		raw = value ^ key;
	}

	public int GetValue()
	{
		return raw ^ key;
	}

	public void Increment()
	{
		int value = GetValue();
		value++;
		SetValue(value);
	}
	
	public void SetZero()
	{
		SetValue(0);
	}
}
