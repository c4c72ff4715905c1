/*
 * Declares the callback signatures used when a load finishes: path, loaded object or objects, and
 * a caller-supplied parameter.
 */
using UnityEngine;
public class ResHelper
{
    public delegate void OnObjectLoadOver(string path, object obj, object parameter);
    public delegate void OnResNodeLoadOver(string path, UnityEngine.Object obj, object parameter);
	public delegate void OnResNodeLoadOver<T>(string path, UnityEngine.Object obj, object parameter) where T : JsonBaseData;
    public delegate void OnResObjectsLoadOver(string path, UnityEngine.Object[] objs, object parameter);
}
