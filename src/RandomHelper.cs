/*
 * Picks count items without repeats from a list where a higher weight makes an item more likely to
 * be chosen. Each item scores its weight plus one plus a random draw in [0, total). The list is
 * sorted by score in descending order, and the top count items are returned in score order.
 * RandMosquito repeats the same steps for FormationMosquito. Both seed System.Random from four
 * cryptographic random bytes.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

public class RandomHelper
{
    public static List<T> GetRandomList<T>(List<T> list, int count) where T : RandomObject
    {
        // Null input, a count of zero or less, or a count not below the list size returns the
        // input list itself, unshuffled.
        if (list == null || list.Count <= count || count <= 0)
        {
            return list;
        }

        int totalWeight = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            // The +1 gives zero-weight items a chance. Example: weights 0, 2 and 4 give a total of
            // 9, so the weight-4 item scores 5 to 13 and the weight-0 item scores 1 to 9.
            totalWeight += list[i].Weight + 1;
        }

        Random random = new Random(GetRandomSeed());
        List<KeyValuePair<int, int>> tmpList = new List<KeyValuePair<int, int>>();
        for (int i = 0; i < list.Count; ++i)
        {
            int weight = list[i].Weight + 1 + random.Next(0, totalWeight);
            tmpList.Add(new KeyValuePair<int, int>(i, weight));
        }

        tmpList.Sort(delegate(KeyValuePair<int, int> kvp1, KeyValuePair<int, int> kvp2)
        {
            // Subtracting kvp1 from kvp2 sorts higher scores first.
            return kvp2.Value - kvp1.Value;
        });

        List<T> tmpRes = new List<T>();
        for (int i = 0; i < count; ++i)
        {
            T tmp = list[tmpList[i].Key];
            tmpRes.Add(tmp);
        }

        return tmpRes;
    }
	
	public static List<T> RandMosquito<T>(List<T> list, int count) where T : FormationMosquito
	{
		if (list == null || list.Count <= count || count <= 0)
		{
			return list;
		}
		
		int totalWeight = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			totalWeight += list[i].Weight + 1;
		}
		
		Random random = new Random(GetRandomSeed());
		List<KeyValuePair<int, int>> tmpList = new List<KeyValuePair<int, int>>();
		for (int i = 0; i < list.Count; ++i)
		{
			int weight = list[i].Weight + 1 + random.Next(0, totalWeight);
			tmpList.Add(new KeyValuePair<int, int>(i, weight));
		}
		
		tmpList.Sort(delegate(KeyValuePair<int, int> kvp1, KeyValuePair<int, int> kvp2)
		             {
			return kvp2.Value - kvp1.Value;
		});
		
		List<T> tmpRes = new List<T>();
		for (int i = 0; i < count; ++i)
		{
			T tmp = list[tmpList[i].Key];
			tmpRes.Add(tmp);
		}
		
		return tmpRes;
	}


    /// <summary>
    /// Four bytes are read as an int seed, which may be negative; System.Random accepts negative
    /// seeds.
    /// </summary>
    private static int GetRandomSeed()
    {
        byte[] bytes = new byte[4];
        RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
        rng.GetBytes(bytes);
        rng.Dispose();
        return BitConverter.ToInt32(bytes, 0);
    }
}

[Serializable]
public class RandomObject
{
    /// <summary>
    /// Read-only; the value comes only from Unity serialization of m_Weight.
    /// </summary>
    public int Weight { get { return m_Weight; } }

    [UnityEngine.SerializeField]
    private int m_Weight;
}
