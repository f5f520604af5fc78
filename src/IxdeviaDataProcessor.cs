/*
 * Reads little-endian numbers and text from a byte list, advancing one shared position; ResetTo
 * sets where the next read starts.
 */
using System.Collections.Generic;

public class IxdeviaDataProcessor
{
    private int counter = 0;

    public List<byte> array;

    public void ResetTo(int c)
    {
        this.counter = c;
    }

    public int ReadUnsignedInteger()
    {
        return array[counter++] + array[counter++] * 256 + array[counter++] * 256 * 256 + array[counter++] * 256 * 256 * 256;
    }

    /// <summary>
    /// The top bit of the last byte adds int.MinValue, which matches two's complement: bytes FF FF
    /// FF FF give -1.
    /// </summary>
    public int ReadSignedInteger()
    {
        int result = this.array[counter++];
        result = result + this.array[counter++] * 256;
        result = result + this.array[counter++] * 256 * 256;
        result = result + (this.array[counter] & 127) * 256 * 256 * 256;
        if ((this.array[counter++] & 128) == 128)
        {
            result = int.MinValue + result;
        }
        return result;
    }

    public int ReadUnsignedSmallInteger()
    {
        return array[counter++] + array[counter++] * 256;
    }

    /// <summary>
    /// Same sign rule for two bytes: FF FF gives 32767 + short.MinValue = -1.
    /// </summary>
    public int ReadSignedSmallInteger()
    {
        int result = this.array[counter++];
        result = result + (this.array[counter] & 127) * 256;
        if ((this.array[counter++] & 128) == 128)
        {
            result = short.MinValue + result;
        }
        return result;
    }

    public byte ReadByte()
    {
        return array[counter++];
    }

    /// <summary>
    /// Stops at the first zero byte and consumes it, so "AB" followed by a zero uses 3 of the count
    /// bytes.
    /// </summary>
    public string ReadString(int count)
    {
        var tempStr = "";
        for (int i = 0; i < count; i++)
        {
            byte letter = this.ReadByte();
            if (letter == 0)
            {
                break;
            }
            tempStr += ((char)letter).ToString();
        }
        return tempStr;
    }
}
