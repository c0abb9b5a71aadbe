/*
 * Blends weighted height samples into one height, filling any weight short of 100 with a starting
 * height. Callers add height/percentage pairs, then call GetFinalHeight, and Reset clears both
 * lists.
 */
using System;
using System.Collections.Generic;

namespace FantasyMaps
{
	class HeightMerger
	{
		List<int> HeightList;
		List<int> PercentageList;

		public HeightMerger ()
		{
			Reset ();
		}

		public void Reset ()
		{
			HeightList = new List<int> ();
			PercentageList = new List<int> ();
		}

		public void AddHeight (int newHeight, int percentage)
		{
			HeightList.Add (newHeight);	
			PercentageList.Add (percentage);
		}

		public int TotalPercentage ()
		{
			int percentage = 0;
			foreach (var item in PercentageList)
			{
				percentage += item;
			}
			return percentage;
		}

		public int GetFinalHeight (int startingHeight)
		{
			float percentage = TotalPercentage ();
			int newHeight = 0;
			for (int heightIndex = 0; heightIndex < HeightList.Count; heightIndex++)
			{
				int item = HeightList [heightIndex];
				float itemPercentage = 0;
				if (heightIndex < PercentageList.Count)
				{
					itemPercentage += PercentageList [heightIndex];
				}
				// Each sample's share is cut to an int on its own before it is summed.
				newHeight += (int)(item * itemPercentage / percentage);
			}
			if (percentage < 100)
			{
				// With no samples this returns startingHeight. For example, height 10 at 50
				// percent with start 20 gives (10*50 + 20*50)/100 = 15.
				return (int)((newHeight * percentage + startingHeight * (100 - percentage)) / 100d);
			}
			return newHeight;
		}
	}
}
