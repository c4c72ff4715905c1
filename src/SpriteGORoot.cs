/*
 * Tracks the GameObject parts of a sprite. AddBody adopts a model under the root, indexes its
 * named child transforms and takes the body controller from that index; InitBoneTransformInfo then
 * reads the bone anchors from the same index. AddWeapon records a weapon together with its
 * renderers. RemoveBody and RemoveWeapon only drop references and the index without destroying
 * objects, and RemoveBody notifies listeners with EVENT_REMOVE_BODY.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpriteGORoot : TEventDispatcher
{
    /// <summary>
    /// Event name dispatched after RemoveBody has cleared all body references.
    /// </summary>
    internal const string EVENT_REMOVE_BODY = "EVENT_REMOVE_BODY";
    public SpriteGORootComp rootComp;

    public GameObject root;
    public GameObject bodyContainer;    //身体容器 bodyctrl的上层名字有m_xxxxx_b 命名规则 
    public GameObject bodyCtrl;         //主精灵控制器 主盒子 名字一般都为 bodyctrl
    public GameObject headFlag;
    public GameObject weaponContainer;  //武器容器 
    public GameObject mountContainer;   //坐骑容器
    public GameObject mountCtrl;        //坐骑控制器 控制骨骼以及动画


    /// <summary>
    /// 以下Root转为使用Dic来管理,减少Transform数量
    /// </summary>
    //===================div容器包装体===========================
    public Transform bodyContainerTrm;  //身体容器trans


    public Transform lHand;             //笔尖
    public Transform rHand;             //回旋镖
    public Transform tHand;             //脚步
    public Transform tf;                //左眼
    public Transform boneWing;          //右眼
    private Transform _hudTrm;          //头顶
    public LODGroup lodGroup;           //lod组件
    private string[] bipBons = new string[] { };
    /// <summary>
    /// Names indexed by InitChildObjDic; a name missing from the model leaves the matching lookup
    /// null.
    /// </summary>
    private List<string> childNameList = new List<string>() { "bodyctrl", "hud", "L_Hand", "R_Hand", "T_Hand", "yf", "Bone_wing" };
    private Dictionary<string, Transform> childObjDic = new Dictionary<string, Transform>();
    public Transform YfTran { private set; get; }  //2D骨骼的特效位置
    public Renderer YfRenderer { private set; get; } //2D骨骼的Renderer
    public Transform hudTrm
    {
        get { return _hudTrm; }
        set { _hudTrm = value; }
    }
    //==============================================================
    private List<Renderer> weaponRenderList = new List<Renderer>();


    public SpriteGORoot(SpriteGORootComp spriteRootComp)
    {
        this.rootComp = spriteRootComp;
    }

    internal void ClearAll()
    {
        RemoveBody();
        RemoveWeapon();
    }

    /// <summary>
    /// 添加身体
    /// </summary>
    /// <param name="p_go"></param>
    public bool AddBody(GameObject p_go)
    {
        // root must already be set, as SpriteGORootComp does when it creates this object.
        bodyContainer = p_go;
        bodyContainer.SetActive(true);
        bodyContainerTrm = bodyContainer.transform;
        GameUtils.SetParent(bodyContainerTrm, root.transform);

        // The index is filled before bodyctrl is looked up. If the lookup fails, the index and
        // bodyContainer stay set and the method returns false.
        InitChildObjDic(bodyContainerTrm, childNameList);
        //头部箭头的hud
        Transform bodyCtrlTrans = GetChildObjByDic("bodyctrl");
        if (bodyCtrlTrans == null)
        {
            Debug.Log(new object[]{
                "AddSimpleBody加载模型内物件失效:"+bodyContainer.name
                });

            return false;
        }
        bodyCtrl = bodyCtrlTrans.gameObject;
        // The HUD anchor is the bodyctrl transform itself.
        this.hudTrm = bodyCtrlTrans;

        InitComponentModule();
        return true;

    }

    /// <summary>
    /// 添加简易模型
    /// </summary>
    /// <param name="p_go"></param>
    public bool AddSimpleBody(GameObject p_go)
    {
        return true;
    }

    public void RemoveBody()
    {
        bodyContainer = null;
        bodyCtrl = null;
        hudTrm = null;
        lHand = null;
        rHand = null;
        tHand = null;
        tf = null;
        boneWing = null;
        lodGroup = null;
        childObjDic.Clear();
        dispatchEvent(EVENT_REMOVE_BODY);
    }

    private void InitComponentModule()
    {
        if (bodyContainerTrm == null)
        {
            return;
        }

        // GetComponentInChildren also checks bodyCtrl itself. When nothing is found, YfTran and
        // YfRenderer keep their earlier values, and RemoveBody does not reset them.
        Renderer YfRenderer = bodyCtrl.transform.GetComponentInChildren<Renderer>();
        if (YfRenderer != null)
        {
            this.YfTran = YfRenderer.transform;
            this.YfRenderer = YfRenderer;
        }

    }

    /// <summary>
    /// 获取节点
    /// </summary>
    private void InitChildObjDic(Transform parentTrans, List<string> childNameList)
    {
        // Passing true includes inactive descendants and parentTrans itself. The first transform
        // of each name in traversal order wins.
        var allChild = parentTrans.GetComponentsInChildren<Transform>(true);
        var count = 1;
        for (var i = 0; i < allChild.Length; i++)
        {
            if (childNameList.Contains(allChild[i].name))
            {
                if (!childObjDic.ContainsKey(allChild[i].name))
                {
                    childObjDic.Add(allChild[i].name, allChild[i]);
                    // count starts at 1, so after k names it is k + 1, and the loop stops once
                    // every name in the list has been found.
                    count++;
                    if (count > childNameList.Count) break;
                }
            }
        }
    }

    /// <summary>
    /// Needs AddBody to have filled the index first.
    /// </summary>
    public void InitBoneTransformInfo()
    {
        lHand = GetChildObjByDic("L_Hand");
        rHand = GetChildObjByDic("R_Hand");
        tHand = GetChildObjByDic("T_Hand");
        tf = GetChildObjByDic("yf");
        boneWing = GetChildObjByDic("Bone_wing");
    }

    private Transform GetChildObjByDic(string strName)
    {
        Transform transform = null;
        childObjDic.TryGetValue(strName, out transform);

        return transform;
    }

    private void AddFireTarget()
    {

    }

    public void AddWeapon(GameObject p_go)
    {
        // A new weapon replaces the previous render list and refreshes the bone anchors before the
        // object is stored.
        weaponRenderList.Clear();
        InitBoneTransformInfo();
        weaponContainer = p_go;
        AddWeaponRender(p_go);
        if (weaponContainer.transform.childCount < 1)
        {
            Debug.Log(new object[] { "AddWeapon武器没有部件" });
        }
        weaponContainer.SetActive(true);
    }

    private void AddWeaponRender(GameObject go)
    {
        var renders = go.GetComponentsInChildren<Renderer>();
        for (var i = 0; i < renders.Length; i++)
        {
            weaponRenderList.Add(renders[i]);
        }
    }

    // 净化需求 添加中 与AddWeapon做区分
    public void AddCloneWeapon(GameObject p_go)
    {
        // Appends renderers without clearing the list or changing weaponContainer.
        AddWeaponRender(p_go);
    }

    public void RemoveWeapon()
    {
        // Only the references are dropped; the weapon GameObject is neither destroyed nor
        // deactivated here.
        weaponRenderList.Clear();  //*应对于 材质克隆

        weaponContainer = null;
    }


}
