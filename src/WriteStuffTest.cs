/*
 * Writes a test file twice; File.CreateText truncates it, so only the second string remains.
 */
using System.IO;
using UnityEngine;

public class WriteStuffTest : MonoBehaviour
{
    void Start()
    {
        File.WriteAllText("testfile.txt", "nothing much");
        StreamWriter writer = File.CreateText("testfile.txt");
        writer.Write("now I've got something");
        writer.Close();
    }
}
