/// <summary>
/// Extension that returns CachedMonoBehavior&lt;T&gt;.Instance for MonoBehaviour type T from any
/// Unity object.
/// </summary>
public static class ObjectExtension {
	public static T FindObjectOfTypeInCache<T> (this UnityEngine.Object obj) where T : UnityEngine.MonoBehaviour {
		return CachedMonoBehavior<T>.Instance;
	}
}
