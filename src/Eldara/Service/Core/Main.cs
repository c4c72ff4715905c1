/*
 * The start of the game, on a GameObject of the scene: it creates the singletons the others need,
 * starts the game instance, the configuration and the game controller, and drives Tick each frame.
 */
using CustomUnity;
using UnityEngine;

namespace Eldara.Service.Core
{
    public class Main : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
            MonoBehaviourSingleton<CoroutineManager>.GetSingleton();
            MonoBehaviourSingleton<IAPObserver>.GetSingleton();
            GameInstance.Instance.Init(this);
        }

        void Start()
        {
            GameConfig.Instance.Init();
            GameController.Instance.Init();
        }

        void Update()
        {
            Tick.Update();
        }

        void LateUpdate()
        {
            Tick.LateUpdate();
        }
    }
}
