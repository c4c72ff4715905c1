/*
 * The game camera: it follows a target (the hero unless told otherwise) each late update, from
 * the menu view in front of the hero or the run view behind him.
 */
using UnityEngine;

public class CameraController : Singleton<CameraController>
{
    private static readonly Vector3 START_OFFSET = new Vector3(0, 1.8f, 3.5f);
    private static readonly Vector3 GAME_OFFSET = new Vector3(0, 3f, -4.5f);

    private Camera camera;
    private Transform target;
    private Vector3 offset = START_OFFSET;

    public void Init()
    {
        if (camera == null)
        {
            GameObject go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            camera = go.AddComponent<Camera>();
            GameUtils.SetParent(go.transform, GameInstance.Instance.ScenesRoot.transform);
        }
        Tick.AddLateUpdate(LateUpdate);
    }

    /// <summary>
    /// 主界面视角
    /// </summary>
    public void SetStartPos()
    {
        offset = START_OFFSET;
        target = null;
    }

    /// <summary>
    /// 游戏中视角
    /// </summary>
    public void SetGamePos()
    {
        offset = GAME_OFFSET;
        target = null;
    }

    public void SetTarget(Transform tran)
    {
        target = tran;
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        return camera.WorldToScreenPoint(position);
    }

    private void LateUpdate()
    {
        if (target == null && PlayerGameInfo.Instance.Hero != null)
        {
            target = PlayerGameInfo.Instance.Hero.SpriteTran;
        }
        if (target == null)
        {
            return;
        }
        Vector3 lookAt = target.position + new Vector3(0, 1f, offset.z < 0 ? 3f : 0f);
        camera.transform.position = target.position + offset;
        camera.transform.rotation = Quaternion.LookRotation(lookAt - camera.transform.position);
    }
}
