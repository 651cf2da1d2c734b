/*
 * Computes SHA-1 digests. MessageSHA1 pads the bytes into 64-byte blocks that end in the bit
 * length, Hash1 runs the 80-round compression over each block starting from the five initial
 * words, and Hash encodes a string as ASCII, hashes it and formats the 20-byte result through
 * HexStr. All methods are static and share no state.
 */
using System;
using System.Text;

public class SHA1
{
    /// <summary>
    /// These are the standard SHA-1 initial chaining values, copied into H at the start of each
    /// Hash1 call.
    /// </summary>
    private const uint _H00 = 0x67452301;
    private const uint _H10 = 0xefcdab89;
    private const uint _H20 = 0x98badcfe;
    private const uint _H30 = 0x10325476;
    private const uint _H40 = 0xc3d2e1f0;

    // -------- Externals -------- 

    private static string HexStr(byte[] p)
    {
        char[] d = new char[p.Length * 2 + 2];

        d[0] = '0';
        d[1] = 'x';

        byte c;
        int i = 0, k = 2;
        while (i < p.Length)
        {
            c = (byte)(p[i] >> 4);
            // Adding 48 maps 0-9 to '0'-'9' and adding 55 maps 10-15 to uppercase 'A'-'F'; after
            // the "0x" prefix, byte 0x3C gives '3' then 'C'.
            d[k] = (char)((c <= 9) ? c + 48 : c + 55);
            c = (byte)(p[i] & 0x0f);
            d[++k] = (char)((c <= 9) ? c + 48 : c + 55);
            i++;
            k++;
        }
        return new string(d);
    }

    public static string Hash(string msg)
    {
        byte[] d = MessageSHA1(Encoding.ASCII.GetBytes(msg));
        return HexStr(d);
    }

    // -------- Computations -------- 

    public static byte[] MessageSHA1(byte[] message)
    {
        // n counts 64-byte blocks: the full ones, plus one more if the 0x80 byte and 8-byte length
        // fit after a remainder under 56, or two more otherwise. For 10 bytes: n = 1, pad = 46,
        // and 10+46+8 = 64. For 60 bytes: n = 2, pad = 60, and 60+60+8 = 128.
        int n = message.Length >> 6;
        int threshold;
        if ((message.Length & 0x3f) < 56)
        {
            n++;
            threshold = 56;
        }
        else
        {
            n += 2;
            threshold = 120;
        }

        long len = message.Length << 3;
        byte[] pad = new byte[threshold - (message.Length & 0x3f)];

        pad[0] = 0x80;
        for (int i = 1; i < pad.Length; i++)
            pad[i] = 0x0;

        byte[] m = new byte[n * 64];
        Array.Copy(message, 0, m, 0, message.Length);
        Array.Copy(pad, 0, m, message.Length, pad.Length);

        // The bit length is stored big-endian; reversing BitConverter's bytes gives that order on
        // a little-endian machine.
        byte[] tmpArr = BitConverter.GetBytes(len);
        byte[] lenArr = new byte[8];
        for (int i = 0; i < 8; i++)
            lenArr[i] = tmpArr[7 - i];
        Array.Copy(lenArr, 0, m, message.Length + pad.Length, 8);

        return Hash1(n, m);
    }

    private static byte[] Hash1(int n, byte[] m)
    {
        uint[] K = { 0x5a827999, 0x6ed9eba1, 0x8f1bbcdc, 0xca62c1d6 };

        uint a, b, c, d, e, tmp;
        uint[] H = new uint[5];
        uint[] w = new uint[80];

        byte[] hash = new byte[20];
        byte[] byteArr = new byte[4];
        byte[] tmpArr  = new byte[4];

        H[0] = _H00;
        H[1] = _H10;
        H[2] = _H20;
        H[3] = _H30;
        H[4] = _H40;

        for (int i = 0; i < n; i++)
        {
            for (int t = 0; t < 80; t++)
            {
                if (t < 16)
                {
                    // convert m[i*64+t*4...i*64+t*4+3] to 4-byte or 32-bit unsigned int
                    for (int j = 0; j < 4; j++)
                        byteArr[j] = m[i * 64 + t * 4 + 3 - j];
                    // Reading the block bytes in reverse gives BitConverter the big-endian word in
                    // the same way.
                    w[t] = BitConverter.ToUInt32(byteArr, 0);
                }
                else
                {
                    //  t >= 16:  w[t] = w[t - 16] XOR w[t - 14] XOR w[t - 8] XOR w[t - 3] <<< 1;
                    tmp = w[t - 3] ^ w[t - 8] ^ w[t - 14] ^ w[t - 16];
                    // This rotates left by one bit, so the bit shifted out at the top wraps round
                    // to the bottom.
                    w[t] = ((tmp >> 31) | (tmp << 1));
                }
            }

            a = H[0];
            b = H[1];
            c = H[2];
            d = H[3];
            e = H[4];

            for (int t = 0; t < 80; t++)
            {
                int stage;
                if (t < 20)
                    stage = 0;
                else if (t < 40)
                    stage = 1;
                else if (t < 60)
                    stage = 2;
                else
                    stage = 3;

                //  TEMP = S5(a) + f(t; b, c, d) + e + K(t) + Wt;
                tmp = ((a << 5) | (a >> 27)) + Func(t, b, c, d) + e + K[stage] + w[t];

                e = d;
                d = c;
                //  c = S30(b);
                c = (b << 30) | (b >> 2);
                b = a;
                a = tmp;
            }

            // Adding with uint wraparound feeds this block's result into the next block's starting
            // state.
            H[0] = a + H[0];
            H[1] = b + H[1];
            H[2] = c + H[2];
            H[3] = d + H[3];
            H[4] = e + H[4];
        }

        for (int s = 0; s < 5; s++)
        {
            tmpArr = BitConverter.GetBytes(H[s]);
            for (int i = 0; i < 4; i++)
                byteArr[i] = tmpArr[3 - i];

            Array.Copy(byteArr, 0, hash, s * 4, 4);
        }

        return hash;
    }

    private static uint Func(int t, uint x, uint y, uint z)
    {
        // Rounds 0-19 use the choose function and rounds 40-59 the majority function, while rounds
        // 20-39 and 60-79 share the parity XOR returned last.
        if (t < 20)
            return (~x & z) ^ (x & y);
        else if ((t >= 40) && (t < 60))
            return (x & y) ^ (x & z) ^ (y & z);

        return x ^ y ^ z;
    }
}
