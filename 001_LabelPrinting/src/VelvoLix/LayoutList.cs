/*
 * Keeps an ordered list of PartLayout objects and an index that selects which one Draw renders.
 * AddRectLayout appends a layout but never changes the selection. A caller therefore has to set
 * CurrentLayout, which ignores out-of-range values, before Draw shows anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using CutPlanner.Reporting;
using CutPlanner.Engine;

namespace VelvoLix
{
    [Serializable]
    public class LayoutList
    {
        /// <summary>
        /// -1 means no layout is selected. Both the constructor and Clear set it to -1.
        /// </summary>
        int currentLayout;
        public List<PartLayout> fLayouts = new List<PartLayout>();
        public String[] yhllist;//用户选择的长宽
        public ArrayList source = new ArrayList();

        public PartLayout AddRectLayout(int aStockCount, double aWidth, double aLength)
        {
            PartLayout aLayout = new PartLayout(aStockCount, aWidth, aLength);
            fLayouts.Add(aLayout);
            return aLayout;
        }

        public PartLayout this[int aIndex]
        {
            get
            {
                return fLayouts[aIndex];
            }
        }

        public void Draw(Graphics aCanvas, int aWidth, int aLength, SolidBrush fRectBrushWaste, SolidBrush fRectBrushPart)
        {
            double aScale;
            PartLayout aLayout;
            // Nothing is drawn while the list is empty or nothing is selected.
            if ((fLayouts.Count == 0) || (currentLayout == -1))
                return;
            aLayout = fLayouts[currentLayout];
            // The division is done in double because fWidth and fLength are double. Taking the
            // smaller ratio makes the whole layout fit. An 800 × 600 canvas with a 2440 × 1220
            // layout gives min(0.328, 0.492) = 0.328.
            aScale = Math.Min(aWidth / aLayout.fWidth, aLength / aLayout.fLength);
            aLayout.Draw(aScale, aCanvas, fRectBrushWaste, fRectBrushPart);
        }


        public void Clear()
        {
            fLayouts.Clear();
            currentLayout = -1;
        }

        public int CurrentLayout
        {
            get
            {
                return currentLayout;
            }
            set
            {
                // Out-of-range values are silently ignored, so the previous selection remains.
                if ((value >= 0) && (value < Count))
                    currentLayout = value;
            }
        }

        public int Count
        {
            get
            {
                return fLayouts.Count;
            }
        }

        public LayoutList()
        {
            currentLayout = -1;
        }

    }
}
