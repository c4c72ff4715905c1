/*
 * Drives a physics cube loaded from an asset bundle; AddForce pushes it sideways, and its z tilt
 * is read back through RotationRatio and GetEulerAnglesZ. OnLoadOK places the loaded object at
 * local (500, 0, 0) under the scenes root and calls Clear, so the cube starts kinematic. Start
 * later hands DelayStart to Tick with 0.05 to make the cube dynamic again. While GameDta.isChe is
 * set, AddForce and SetCheMaxEulerAnglesZ keep the tilt within ±35 degrees, whereas RotationRatio
 * divides by 60. Clear, AddForce, ISRigidbodyZhongli and UseGravity use the cube without checks,
 * so they need OnLoadOK to have run.
 */
using UnityEngine;

public class PhysicalController : Singleton<PhysicalController>
{
    private GameObject go;
    private Transform goTra;

    private Transform cubeGoTra;

    public Rigidbody cubeRigidbody;

    private Vector3 liV3;

    private float rotationRatio;

    private float rotationRatioValue = 60;//人物倾斜的边界值(-60~60之间)
    private float rotationRatioValueChe = 35;//人物骑车倾斜的边界值(-35~35之间)

    private Vector3 cheMaxEulerAngles = Vector3.zero;

    public void Init()
    {
        Singleton<ResLoad>.instance.LoadAssetBundle(Singleton<GameConfig>.instance.physicalPath, OnLoadOK);
    }

    private void OnLoadOK(string path, UnityEngine.Object obj, object paramter)
    {
        go = obj as GameObject;
        goTra = go.transform;
        cubeGoTra = goTra.Find("Cube").transform;
        cubeRigidbody = cubeGoTra.transform.GetComponent<Rigidbody>();
        GameUtils.SetParent(go.transform, Singleton<GameInstance>.instance.ScenesRoot.transform);
        go.transform.localPosition = new Vector3(500, 0, 0);
        Clear(true);
    }

    /// <summary>
    /// 力值
    /// </summary>
    /// <param name="value"></param>
    public void AddForce(float value)
    {
        liV3 = Vector3.zero;
        //骑车的时候倾斜的弧度不一样
        if (Singleton<GameDta>.instance.isChe)
        {
            // Unity reports angles from 0 to 360, so values above 180 are mapped to negatives: 320
            // becomes −40.
            if (cubeGoTra.localEulerAngles.z > 180)
            {
                float angleZ = cubeGoTra.localEulerAngles.z - 360;
                // A positive push at or past −35 degrees, or a negative push at or past +35,
                // zeroes the velocity instead of adding force. For example, z = 320 (−40) with
                // value 5 stops the cube.
                if (angleZ <= -rotationRatioValueChe && value>0)
                {
                    cubeRigidbody.velocity = Vector3.zero;
                }
                else
                {
                    liV3 = cubeGoTra.transform.right.normalized * value;
                    cubeRigidbody.AddForce(liV3);
                }
            }
            else
            {
                if (cubeGoTra.localEulerAngles.z >= rotationRatioValueChe && value < 0)
                {
                    Debug.LogError("边缘还在加边缘的力");
                    cubeRigidbody.velocity = Vector3.zero;
                }
                else
                {
                    liV3 = cubeGoTra.transform.right.normalized * value;
                    cubeRigidbody.AddForce(liV3);
                }

            }
        }
        else
        {
            // Outside the che phase, the force is applied with no angle limit.
            liV3 = cubeGoTra.transform.right.normalized * value;
            cubeRigidbody.AddForce(liV3);
        }
    }

    public float RotationRatio()
    {
        rotationRatio = 0;
        if (cubeGoTra != null)
        {
            if (cubeGoTra.localEulerAngles.z > 180)
            {
                float value = cubeGoTra.localEulerAngles.z - 360;
                // The ratio is the signed angle divided by 60: 330 gives −0.5 and 30 gives 0.5. It
                // returns 0 before the cube is loaded.
                rotationRatio = value / rotationRatioValue;
            }
            else
            {
                rotationRatio = Mathf.Abs(cubeGoTra.localEulerAngles.z) / rotationRatioValue;
            }
        }
        return rotationRatio;
    }
    public float GetEulerAnglesZ()
    {
        rotationRatio = 0;
        if (cubeGoTra != null)
        {
            // Returns the raw angle in Unity's 0 to 360 range, not converted to negative values,
            // and 0 before the cube is loaded.
            rotationRatio = cubeGoTra.localEulerAngles.z;
        }
        return rotationRatio;
    }

    /// <summary>
    /// 骑车是边缘最大上值为rotationRatioValueChe,最小下值为-rotationRatioValueChe
    /// </summary>
    public void SetCheMaxEulerAnglesZ()
    {
        // Clamps the tilt to ±35: −40 is set to −35 and 50 to 35. Clamping also resets the x and y
        // angles to 0.
        if (cubeGoTra.localEulerAngles.z > 180)
        {
            float value = cubeGoTra.localEulerAngles.z - 360;
            if (value < -rotationRatioValueChe)
            {
                cheMaxEulerAngles.Set(0, 0, -rotationRatioValueChe);
                cubeGoTra.localEulerAngles = cheMaxEulerAngles;
            }
        }
        else
        {
            if (Mathf.Abs(cubeGoTra.localEulerAngles.z) > rotationRatioValueChe)
            {
                cheMaxEulerAngles.Set(0, 0, rotationRatioValueChe);
                cubeGoTra.localEulerAngles = cheMaxEulerAngles;
            }

        }
    }

    public void SetGravity(float value)
    {
        if (cubeRigidbody != null)
        {
            // Physics.gravity is global, so this changes gravity for every rigidbody in the scene;
            // nothing happens before the cube is loaded.
            Physics.gravity = new Vector3(0, value, 0);
        }
    }

    public void ISRigidbodyZhongli(bool value)
    {
        cubeRigidbody.useGravity = value;
    }
    public void Start(bool isReset)
    {
        // Hands DelayStart and its isReset argument to Tick together with 0.05.
        Tick.AddCallback(DelayStart, isReset, 0.05f);
    }

    void DelayStart(bool isReset)
    {
        if (cubeRigidbody != null)
        {
            cubeRigidbody.isKinematic = false;
            if (isReset)
            {
                // Gravity is set from the InitialGravity config only on reset; otherwise the
                // earlier value, e.g. one set by SetGravity, stays.
                float initialGravity = Singleton<JsonNetManager>.instance.GetJson<ConfigConstJsonData>(ConfigConstKey.InitialGravity.Trim()).Value;
                Physics.gravity = new Vector3(0, initialGravity, 0);
            }

        }
    }

    public void Clear(bool isResetEulerAngles)
    {
        // Kinematic with zero velocity, the cube stops reacting to forces until DelayStart clears
        // isKinematic.
        cubeRigidbody.isKinematic = true;
        cubeRigidbody.velocity = Vector3.zero;
        if (isResetEulerAngles)
        {
            // The reset pose has a z tilt of 1 degree, not 0, and puts the cube back at its
            // parent's origin.
            cubeGoTra.localEulerAngles = new Vector3(0, 0, 1f);
            cubeGoTra.localPosition = Vector3.zero;
        }
    }

    public void UseGravity(bool isUseGravity)
    {
        cubeRigidbody.useGravity = isUseGravity;
    }
}
