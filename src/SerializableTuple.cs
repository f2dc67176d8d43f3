/*
 * A pair that the save system can serialise (public fields), unlike System.Tuple.
 */
[System.Serializable]
public class SerializableTuple<T1, T2>
{
	public T1 Item1;
	public T2 Item2;

	public SerializableTuple()
	{
	}

	public SerializableTuple(T1 item1, T2 item2)
	{
		Item1 = item1;
		Item2 = item2;
	}
}
