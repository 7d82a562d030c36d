using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace SolneDex.Core
{
    /// <summary>
    /// CSV Parser Utility
    /// </summary>
    public class CsvParser
    {

        //Default Character is ','
        public static char CSV_Separator = ',';

        /// <summary>
        /// Loads a CSV file and removes all \r\n escape codes (so all lines are separated using \n)
        /// </summary>
        /// <returns>The CSV file.</returns>
        /// <param name="Path">Path.</param>
        public static string ReadCSVfile(string Path)
        {
            string MainText = string.Empty;

            // Path is a Resources path without its extension; a missing asset returns null rather
            // than an empty string.
            var textAsset = UnityEngine.Resources.Load<TextAsset>(Path);
            if(textAsset != null)
            {
                MainText = textAsset.text;
            }
            else
            {
                return null;
            }

            //sanitize
            MainText = MainText.Replace("\r\n", "\n");
            // The lone \r pass must come after \r\n, otherwise \r\n would become two line breaks.
            MainText = MainText.Replace("\r","\n");

            return MainText;

        }

        /// <summary>
        /// Checks whether the given text contains any of the given texts, ignoring case
        /// </summary>
        /// <returns><c>true</c>, if any text is contained, <c>false</c> otherwise.</returns>
        /// <param name="MainText">Main text.</param>
        /// <param name="texts">Texts.</param>
        public static bool ArrayContains(string MainText, params string[] texts)
        {
            for (int i = 0, max = texts.Length; i < max; i++)
            {
                if (MainText.IndexOf(texts[i], System.StringComparison.OrdinalIgnoreCase) >= 0) return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a CSV datas block
        /// Returns an array of each lines (as a imut string array)
        /// </summary>
        /// <returns>The parsed lines.</returns>
        /// <param name="Text">Text.</param>
        public static List<string[]> ReadCSV(string Text, char Separator = ',')
        {
            // Each call parses one line and moves iStart past its line break.
            int iStart = 0;
            var Lines = new List<string[]>();
            while (iStart < Text.Length)
            {
                string[] crtLine = ParseCSVline(Text, ref iStart, Separator);
                if (crtLine == null) break;
                
                Lines.Add(crtLine);
            }
            return Lines;
        }

        /// <summary>
        /// Parses one CSV line AND ALSO modifies the iStart index (as a ref input)
        /// </summary>
        /// <returns>The CSV line.</returns>
        /// <param name="Line">Line.</param>
        /// <param name="iStart">Line start index.</param>
        /// <param name="Separator">Separator.</param>
        static string[] ParseCSVline(string Line, ref int iStart, char Separator)
        {
            var Result = new List<string>(); //array of words
            int MaxL = Line.Length;
            int iWordStart = iStart;
            bool bWithin = false;

            //go over each char
            while (iStart < MaxL)
            {
                char CurrentChar = Line[iStart];

                // Inside quotes, separators and line breaks count as field text.
                if (bWithin)
                {
                    //inside of a "" tag
                    //is it an escape char ? "" <= means 1 char only
                    if (CurrentChar == '"')
                    {
                        //get out of there if we are at the end of the memory
                        if (iStart + 1 >= MaxL || Line[iStart + 1] != '"') //not excaped
                        {
                            bWithin = false;
                        }
                        else if (iStart + 2 < MaxL && Line[iStart + 2] == '"') //based on " "" " pattern
                        {
                            //single " char
                            bWithin = false;
                            iStart += 2;
                        }
                        else
                        {
                            //case of "" at the end of the CSV => we want it to stay in the newline string "..""" " => """ 
                            iStart += 1;
                        }
                    }

                }
                else
                {
                    // A line break or separator outside quotes ends the field; a break also ends
                    // the row.
                    if (CurrentChar == '\n' || CurrentChar == Separator)
                    {
                        //Add Collected Word to result
                        AddCSVtoken(ref Result, ref Line, iStart, ref iWordStart);

                        //get outta here if we reached the ending line tag (\n is expected to be unique in our CSV files)
                        if (CurrentChar == '\n')
                        {
                            iStart += 1;
                            break;
                        }
                    }
                    else if (CurrentChar == '"')
                    {
                        bWithin = true;
                    }
                }

                iStart += 1;
            }

            //add the non empty remaining stuff !
            if (iStart > iWordStart) AddCSVtoken(ref Result, ref Line, iStart, ref iWordStart);

            return Result.ToArray();
        }

        /// <summary>
        /// Adds the CSV token.
        /// Grabs a string between iEnd and the last iWordStart value
        /// also, removes the " tags and replaces all "" by " (escape values)
        /// </summary>
        /// <param name="list">List.</param>
        /// <param name="Line">Line.</param>
        /// <param name="iEnd">I end.</param>
        /// <param name="iWordStart">I word start.</param>
        static void AddCSVtoken(ref List<string> list, ref string Line, int iEnd, ref int iWordStart)
        {


            //Get the token
            string word = Line.Substring(iWordStart, iEnd - iWordStart);
            // Skips the one separator or line-break character that ended the token.
            iWordStart = iEnd + 1;//advance for the next word in the line

            //  remove the " around a CSV String, if existing
            if (word.Length > 1 && word[0] == '\"' && word[word.Length - 1] == '\"')
            {
                word = word.Substring(1, word.Length - 2);
            }

            //if " as input, we have "" => we remove that
            word = word.Replace("\"\"", "\"");

            //Add the current word to the line array
            list.Add(word);
        }
    }
}
