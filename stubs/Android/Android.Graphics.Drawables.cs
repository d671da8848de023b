// Stand-in for Mono.Android's Android.Graphics.Drawables namespace.
using System;
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        protected Drawable() { }
        protected Drawable(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public int ResourceId { get; set; }
        public virtual int IntrinsicWidth { get; set; } = -1;
        public virtual int IntrinsicHeight { get; set; } = -1;
        public Rect Bounds { get; } = new Rect();
        public int Alpha { get; set; } = 255;
        public void SetBounds(int left, int top, int right, int bottom) => Bounds.Set(left, top, right, bottom);
        public virtual void Draw(Canvas canvas) { }
        public static Func<int, Drawable> FromResourceHook;
        public static Drawable FromResource(int resId) => FromResourceHook?.Invoke(resId) ?? new ResourceDrawable(resId);
        sealed class ResourceDrawable : Drawable { public ResourceDrawable(int resId) { ResourceId = resId; } }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
        public override void Draw(Canvas canvas) => canvas.DrawColor(Color);
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; IntrinsicWidth = bitmap?.Width ?? -1; IntrinsicHeight = bitmap?.Height ?? -1; }
        public Bitmap Bitmap { get; }
        /// <summary>
        /// Draws the bitmap unscaled at the bounds' top-left corner, while Android's BitmapDrawable
        /// scales it to fill the bounds.
        /// </summary>
        public override void Draw(Canvas canvas) { if (Bitmap != null) canvas.DrawBitmap(Bitmap, Bounds.Left, Bounds.Top, null); }
    }
}
