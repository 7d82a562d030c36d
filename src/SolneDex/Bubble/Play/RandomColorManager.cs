/*
 * Remaps a level's authored bubble colours onto randomly chosen real colours, so each play of a
 * level can use a different palette. m_mappedColor maps an authored colour to its assigned colour.
 * m_mappedColorOrder lists assigned colours in assignment order, and m_unmappedColorList holds the
 * colours not yet used. Init must run first to allocate the arrays. SetupColorFromFromLevel then
 * maps the level's colours, and GetRandomColor picks among what has been mapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using 	Dest.Math;

namespace SolneDex.Bubble.Play
{
    public sealed class RandomColorManager
    {
        public BubbleColor.Color[] m_mappedColor { get; private set; }
        public BubbleColor.Color[] m_mappedColorOrder { get; private set; }
        public int m_mappedColorCount { get; private set; }
        private List<BubbleColor.Color> m_unmappedColorList = new List<BubbleColor.Color>();

        public void Init()
        {
            // Sized EndColor + 1 so any colour value up to EndColor can be used directly as an
            // index.
            m_mappedColorOrder = new BubbleColor.Color[(int)BubbleColor.EndColor + 1];
            m_mappedColor = new BubbleColor.Color[(int)BubbleColor.EndColor + 1];
            ResetColor();
        }

        public void SetupColorFromFromLevel(LevelItemFullDefinition levelDef)
        {
            ResetColor();

            if (levelDef.usedColors != null && levelDef.usedColors.Length > 0)
            {
                foreach (var color in levelDef.usedColors)
                {
                    GetMappedColor(color);
                }

                // Mutates the definition: randomColors is raised to at least the number of listed
                // colours. For example, usedColors of length 3 with randomColors 2 becomes 3.
                levelDef.randomColors = Mathf.Max(levelDef.randomColors, levelDef.usedColors.Length);
            }

            if (levelDef.randomColors > BubbleColor.MAX_BUBBLE_COLOR)
            {
                levelDef.randomColors = BubbleColor.MAX_BUBBLE_COLOR;
            }

            BubbleColor.Color c = BubbleColor.StartColor;
            // Walks upward from StartColor. Colours already mapped return early without raising
            // the count, so the loop moves past them. It stops once the count reaches
            // randomColors.
            while (m_mappedColorCount < levelDef.randomColors)
            {
                GetMappedColor(c);
                c = c + 1;
            }
        }

        private void ResetColor()
        {
            m_unmappedColorList.Clear();

            for (BubbleColor.Color color = BubbleColor.StartColor; color <= BubbleColor.EndColor; color++)
            {
                m_unmappedColorList.Add(color);
            }

            for (int i = 0; i < m_mappedColor.Length; i++)
            {
                m_mappedColor[i] = BubbleColor.Color.None;
            }
            // m_mappedColorOrder is not cleared here; only entries below m_mappedColorCount are
            // ever read.
            Util.Shuffle(m_unmappedColorList);
           
            m_mappedColorCount = 0;


        }

        public BubbleColor.Color GetRandomColor()
        {
            if (m_mappedColorCount == 0)
            {
                Debug.LogError("GetRandomColor m_mappedColorCount==0");
                return BubbleColor.Color.None;
            }

            // The integer Range excludes its upper bound, so idx is in [0, m_mappedColorCount) and
            // each assigned colour is equally likely.
            var idx = UnityEngine.Random.Range(0, m_mappedColorCount);

            return m_mappedColorOrder[idx];
        }

        public BubbleColor.Color GetMappedColor(BubbleColor.Color color)
        {
            if (color == BubbleColor.Color.None)
            {
                // None stands for any colour already in play; it never creates a new mapping.
                return GetRandomColor();
            }

            if (color > BubbleColor.EndColor)
            {
                Debug.LogError("invalid color " + color);
                return BubbleColor.Color.None;
            }

            var result = m_mappedColor[(int)color];

            if (result != BubbleColor.Color.None)
            {
                return result;
            }
            else
            {
                if (m_unmappedColorList.Count == 0)
                {
                    UnityEngine.Debug.LogError("Bug");
                    return BubbleColor.Color.None;
                }
                var index = UnityEngine.Random.Range(0, m_unmappedColorList.Count);
                result = m_unmappedColorList[index];
                // Removing the drawn colour ensures two authored colours never share the same real
                // colour.
                m_unmappedColorList.RemoveAt(index);



                m_mappedColorOrder[m_mappedColorCount++] = result;

                m_mappedColor[(int)color] = result;
            }

            return result;
        }


    }

}
