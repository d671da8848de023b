// Placeholders for types other helpers own (deleted at merge).
namespace Android.Content { public abstract partial class Context { public virtual Android.Content.Res.Resources Resources => null; public string GetString(int resId) => null; } }
namespace Android.Content.Res { public partial class Resources : Java.Lang.Object { } public partial class Configuration : Java.Lang.Object { } }
namespace Android.OS { public partial interface IBinder : Android.Runtime.IJavaObject { } }
namespace Java.Lang
{
    public partial interface ICharSequence : Android.Runtime.IJavaObject { }
    public sealed partial class String : Object, ICharSequence { public String(string s) { } }
}
namespace Java.Nio { public abstract partial class Buffer : Java.Lang.Object { } }
