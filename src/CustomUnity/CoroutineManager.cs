/*
 * The MonoBehaviour that runs coroutines for code that is not a MonoBehaviour itself (ResLoad).
 * Main creates it at start through GetSingleton, which sets instance.
 */
namespace CustomUnity
{
    public class CoroutineManager : MonoBehaviourSingleton<CoroutineManager>
    {
    }
}
