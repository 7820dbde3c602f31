// Stand-in for the obfuscator's string runtime, which this project does not have. It decodes
// nothing: it gives back the text it is given, so the licence code gets no key material and no
// licence key validates. The licence check stays in force.
public static class StringDecryptor
{
    public static string Decrypt(string text, int key)
    {
        return text;
    }
}
