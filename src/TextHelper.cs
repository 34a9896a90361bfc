/// <summary>
/// Maps a string one character at a time, XORing the low byte with length minus index and the high
/// byte with index, then interns the result.
/// </summary>
public class TextHelper
{
	public static string GetText(string target)
	{
        
        int len = target.Length;
        char[] newString = new char[len];
        for (int i = 0; i < len; ++i)
        {
            char c = target[i];
            byte b0 = (byte)(c ^ (len - i));
            byte b1 = (byte)((c >> 8) ^ i);
            newString[i] = (char)((b1 << 8) | b0);
        }
        return string.Intern(new string(newString));
	}
}
