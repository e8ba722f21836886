/*
 * On start, reads Recog.prototxt from StreamingAssets, AES-encrypts it, Base64-encodes the result
 * and writes it to Recog_bk.prototxt in the same folder, replacing any earlier copy.
 */
using System;
using UnityEngine;
using System.IO;
using System.Security.Cryptography;

public class fileText : MonoBehaviour
{
    string str;
    // Use this for initialization
    void Start()
    {
        ReadTxt();

    }

    /// <summary>
    /// 读取txt文件
    /// </summary>
    public void ReadTxt()
    {
        Debug.Log("ReadTxt");
        string path = Path.Combine(Application.streamingAssetsPath, "Recog.prototxt");
        FileInfo readFile = new FileInfo(path);
        string contents = string.Empty;
        // If the source file is missing, nothing is written.
        if (readFile.Exists)
        {
            StreamReader reader = new StreamReader(path);
            contents = reader.ReadToEnd();
            reader.Close();
            str = AESEncrypt(contents);
            CreateOrOpenFile(Application.streamingAssetsPath, "Recog_bk.prototxt", str);
        }

    }

    public static string AESEncrypt(string Data)//AES加密
    {
        string Key = "YOUR_AES_KEY";
        string Vector = "YOUR_AES_IV";
        Byte[] clearBytes = System.Text.Encoding.UTF8.GetBytes(Data);
        Byte[] bKey = new Byte[32];
        // The key string is padded with spaces to 32 characters, UTF-8 encoded, and its first 32
        // bytes become a 256-bit key. The IV is built the same way with 16 bytes.
        Array.Copy(System.Text.Encoding.UTF8.GetBytes(Key.PadRight(bKey.Length)), bKey, bKey.Length);
        Byte[] bVector = new Byte[16];
        Array.Copy(System.Text.Encoding.UTF8.GetBytes(Vector.PadRight(bVector.Length)), bVector, bVector.Length);
        Byte[] cryptoBytes = null;

        // Rijndael.Create defaults to a 128-bit block, CBC mode and PKCS7 padding.
        Rijndael rDel = Rijndael.Create();
        try
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms
                , rDel.CreateEncryptor(bKey, bVector), CryptoStreamMode.Write))
                {
                    cs.Write(clearBytes, 0, clearBytes.Length);
                    // Writes the final padded block before the buffer is read. For example, 20
                    // plaintext bytes become 32 cipher bytes and 44 Base64 characters.
                    cs.FlushFinalBlock();
                    cryptoBytes = ms.ToArray();
                }
            }
        }
        catch
        { cryptoBytes = null; }
        return (Convert.ToBase64String(cryptoBytes));
    }
    private void CreateOrOpenFile(string path, string name, string info)
    {
        Debug.Log("create");
        //创建文件,写入文件流
        FileInfo file = new FileInfo(path + "//" + name);
        StreamWriter writer;
        if (!file.Exists)
        {
            writer = file.CreateText();
        }
        else
        {
            // Deleting first means the new text fully replaces the old file.
            file.Delete();
            writer = file.CreateText();
        }
        // WriteLine adds a line break after the Base64 text.
        writer.WriteLine(info);
        writer.Close();
    }

}
