// Stands in for the CLZF2 LZF codec: LZF compression (literal runs and back references in an 8 KB window) that round-trips any bytes.
using System;
using System.Collections.Generic;

public static class CLZF2
{
	const int MaxLiteral = 32;
	const int MaxOffset = 1 << 13;
	const int MaxMatch = 264; // 2 + 7 + 255
	const int HashBits = 14;

	public static byte[] Compress(byte[] input)
	{
		var output = new List<byte>(input.Length + input.Length / MaxLiteral + 1);
		var table = new int[1 << HashBits];
		Array.Fill(table, -1);
		int n = input.Length, i = 0, literals = 0;
		while (i < n)
		{
			if (i + 2 < n)
			{
				int h = Hash(input, i);
				int r = table[h];
				table[h] = i;
				int offset = i - r - 1;
				if (r >= 0 && offset < MaxOffset && input[r] == input[i] && input[r + 1] == input[i + 1] && input[r + 2] == input[i + 2])
				{
					int len = 3, max = Math.Min(MaxMatch, n - i);
					while (len < max && input[r + len] == input[i + len]) len++;
					Flush(input, i, literals, output);
					literals = 0;
					// Control byte: length-2 in the top 3 bits (7 = one more length byte follows), offset's high 5 bits below.
					int l = len - 2;
					output.Add((byte)((Math.Min(l, 7) << 5) | (offset >> 8)));
					if (l >= 7) output.Add((byte)(l - 7));
					output.Add((byte)offset);
					for (int k = i + 1; k < i + len && k + 2 < n; k++) table[Hash(input, k)] = k;
					i += len;
					continue;
				}
			}
			literals++;
			i++;
			if (literals == MaxLiteral)
			{
				Flush(input, i, literals, output);
				literals = 0;
			}
		}
		Flush(input, i, literals, output);
		return output.ToArray();
	}

	public static byte[] Decompress(byte[] input)
	{
		var output = new List<byte>(input.Length * 3);
		int i = 0;
		while (i < input.Length)
		{
			int ctrl = input[i++];
			if (ctrl < MaxLiteral)
			{
				// Control 0-31: that many plus one literal bytes follow.
				int count = ctrl + 1;
				for (int k = 0; k < count; k++) output.Add(input[i++]);
			}
			else
			{
				int len = ctrl >> 5;
				if (len == 7) len += input[i++];
				int from = output.Count - (((ctrl & 0x1f) << 8) | input[i++]) - 1;
				for (int k = 0; k < len + 2; k++) output.Add(output[from + k]);
			}
		}
		return output.ToArray();
	}

	static int Hash(byte[] data, int i)
	{
		int v = (data[i] << 16) | (data[i + 1] << 8) | data[i + 2];
		return (int)(((uint)v * 2654435761u) >> (32 - HashBits));
	}

	static void Flush(byte[] input, int end, int count, List<byte> output)
	{
		if (count == 0) return;
		output.Add((byte)(count - 1));
		for (int k = end - count; k < end; k++) output.Add(input[k]);
	}
}
