// Stand-in for Mono.Android's Android.Util namespace.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Util
{
    public interface IAttributeSet : IJavaObject { }

    public enum DisplayMetricsDensity { Low = 120, Medium = 160, Tv = 213, High = 240, Xhigh = 320, Xxhigh = 480, Xxxhigh = 640 }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// These defaults describe a 1080x1920 screen at density 2, while a DisplayMetrics created
        /// on Android starts with every field at zero.
        /// </summary>
        public float Density { get; set; } = 2f;
        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Xhigh;
        public float ScaledDensity { get; set; } = 2f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Xdpi { get; set; } = 320f;
        public float Ydpi { get; set; } = 320f;
    }

    public class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
        public int Type { get; set; }
        public int ResourceId { get; set; }

        public static float ApplyDimension([GeneratedEnum] ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return value;
            }
        }

        public static float ComplexToDimension(int data, DisplayMetrics metrics)
            => ApplyDimension((ComplexUnitType)(data & 0xF), (data >> 8) * RadixMults[(data >> 4) & 3], metrics);

        static readonly float[] RadixMults = { 1f, 1f / (1 << 7), 1f / (1 << 15), 1f / (1 << 23) };

        public static int ComplexToDimensionPixelSize(int data, DisplayMetrics metrics)
        {
            float f = ComplexToDimension(data, metrics);
            int res = (int)(f >= 0 ? f + 0.5f : f - 0.5f);
            return res != 0 ? res : (data >> 8) == 0 ? 0 : f > 0 ? 1 : -1;
        }
    }

    public class SparseArray : Java.Lang.Object
    {
        readonly SortedList<int, Java.Lang.Object> mItems = new SortedList<int, Java.Lang.Object>();
        public SparseArray() { }
        public SparseArray(int initialCapacity) { }
        public void Put(int key, Java.Lang.Object value) => mItems[key] = value;
        public void Append(int key, Java.Lang.Object value) => mItems[key] = value;
        public Java.Lang.Object Get(int key) => mItems.TryGetValue(key, out var v) ? v : null;
        public void Remove(int key) => mItems.Remove(key);
        public void Clear() => mItems.Clear();
        public int Size() => mItems.Count;
        public int KeyAt(int index) => mItems.Keys[index];
        public Java.Lang.Object ValueAt(int index) => mItems.Values[index];
    }
}
