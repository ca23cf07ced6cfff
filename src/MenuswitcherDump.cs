/*
 * A debug tool that draws a button and, when it is clicked, writes the public fields of the
 * scene's Menuswitcher to a text file and to the Unity log, one entry per field sorted by name.
 * Each line holds the field name, a kind tag (V for value type, A for array, C for class), and the
 * value. Arrays also list their element type, length and each element, with null entries marked as
 * missing. The file name includes the Menuswitcher's GameObject name, and an existing file is
 * replaced.
 */
using UnityEngine;
using System.Reflection;
using System;
using System.IO;

public class MenuswitcherDump : MonoBehaviour {
    /// <summary>
    /// The {0} placeholder becomes the Menuswitcher's name; the relative path is resolved against
    /// the working directory.
    /// </summary>
    private string fileName = "Assets/scripts/AI/Data/Out/MenusitcherDump-{0}.txt";

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 200, 30), "DumpTheMenuSwitcher!"))
        {
            DumpObject();
        }
    }


    void DumpObject()
    {
        int lineCount = 0;

        // Needs a Menuswitcher in the scene; if none is found, reading menu.name below throws.
        Menuswitcher menu = FindObjectOfType<Menuswitcher>();

        string tmpfileName = string.Format(fileName, menu.name);


        if (File.Exists(tmpfileName))
        {
            File.Delete(tmpfileName);
        }
        StreamWriter writer = File.CreateText(tmpfileName);

        FieldInfo[] infos = typeof(Menuswitcher).GetFields();
        // Sorting by name makes the output order the same on every run, so two dumps can be
        // compared line by line.
        System.Array.Sort(infos, delegate(FieldInfo fieldInfo1, FieldInfo fieldInfo2)
        {
            return fieldInfo1.Name.CompareTo(fieldInfo2.Name);
        });
        string buffer;
        foreach (FieldInfo fieldInfo in infos)
        {
            if (fieldInfo.IsPublic)
            {
                buffer = string.Empty;
                buffer += fieldInfo.Name;
                buffer += '\t';

                if (fieldInfo.FieldType.IsValueType )
                {
                    buffer += "V\t" + fieldInfo.GetValue(menu);
                }
                else if (fieldInfo.FieldType.IsArray)
                {
                    buffer += "A\t" + fieldInfo.GetValue(menu);
                    buffer += "\n";

                    Array array = fieldInfo.GetValue(menu) as Array;
                    buffer += "\t---ElementTypes: " + array.GetType().GetElementType().ToString();
                    buffer += "\n";
                    buffer += "\t---ArrayLength: " + array.Length;
                    buffer += "\n";
                    buffer += "\t---ArrayElements:";
                    buffer += "\n";

                    foreach(object obj in array)
                    {
                     
                        if (obj != null)
                        {
                            buffer += "\t\t: " + obj.ToString();
                            buffer += "\n";
                        }
                        else 
                        {
                            buffer += "\t\t *** MISSING REFERENCE ****\n";
                        }   
                    }
                   
                }
                else if (fieldInfo.FieldType.IsClass)
                {
                    buffer += "C\t" + fieldInfo.GetValue(menu);
                }
                else
                {
                    UnityEngine.Debug.LogWarning(fieldInfo.FieldType.BaseType);
                }

                UnityEngine.Debug.Log(buffer);
                writer.WriteLine(buffer);
                lineCount++;
            }
        }
        writer.Close();

        UnityEngine.Debug.Log("wrote " + lineCount + " lines to " + string.Format(fileName, menu.name));
    }
}
