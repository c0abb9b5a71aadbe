/*
 * Blends colors into one weighted average: AddColor stores each color beside its weight in two
 * parallel lists, GetMediumColor divides each channel by the sum of weights, and Reset empties
 * both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace FantasyMaps
{
    class ColorMerger
    {
        private List<Color> ColorsList;
        private List<int> PercentageList;

        public ColorMerger()
        {
            Reset();
        }

        public void Reset()
        {
            this.ColorsList = new List<Color>();
            this.PercentageList = new List<int>();
        }

        public void AddColor(Color newColor, int percentage)
        {
            this.ColorsList.Add(newColor);
            this.PercentageList.Add(percentage);
        }

        public int TotalPercentage()
        {
            int total = 0;
            foreach (int percentage in PercentageList)
            {
                total += percentage;
            }
            return total;
        }

        public Color GetMediumColor()
        {
            // Weights are relative, so they need not add up to 100; dividing by their sum
            // normalizes them.
            float total = TotalPercentage();
            int A = 0, R = 0, G = 0, B = 0;

            for (int i = 0; i < this.ColorsList.Count; i++)
            {
                Color thisColor = this.ColorsList[i];
                float thisPercentage = 0;

                if (i < this.PercentageList.Count)
                {
                    thisPercentage = this.PercentageList[i];
                }

                // Each term is truncated before summing, so results can fall short: red (A255) at
                // 30 plus blue (A255) at 70 gives R 76, B 178 and A 254, not 255.
                A += (int)((thisColor.A * thisPercentage) / total);
                R += (int)((thisColor.R * thisPercentage) / total);
                G += (int)((thisColor.G * thisPercentage) / total);
                B += (int)((thisColor.B * thisPercentage) / total);
            }

            // Clamps keep each channel within the 0–255 range that Color.FromArgb accepts.
            if (A > 255) { A = 255; }
            if (R > 255) { R = 255; }
            if (G > 255) { G = 255; }
            if (B > 255) { B = 255; }

            return Color.FromArgb(A, R, G, B);
        }
    }
}
