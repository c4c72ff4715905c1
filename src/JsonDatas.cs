/*
 * The rows of the configuration tables. Each class is read from Resources/Config/<class name>
 * by JsonNetManager, one JSON object a line, keyed by id.
 */

/// <summary>
/// 等级表: 醉酒上限/升级消耗, 钞票倍数/升级消耗, 平衡力, 看广告得的钞票
/// </summary>
public class LevelJsonData : JsonBaseData
{
    public string id { get; set; }
    public float DrunkUp;
    public float DrunkCost;
    public float MoneyUp;
    public float MoneyCost;
    public float BalanceUp;
    public int AdMoney;
}

/// <summary>
/// 常量表
/// </summary>
public class ConfigConstJsonData : JsonBaseData
{
    public string id { get; set; }
    public float Value;
}

/// <summary>
/// 道具难度表: 距离和左中右三个道的道具组(组id_权重)
/// </summary>
public class ProplevelJsonData : JsonBaseData
{
    public string id { get; set; }
    public int Distance;
    public string LeftItemGroup;
    public string MidItemGroup;
    public string RightItemGroup;
}

/// <summary>
/// 道具组表: 道具id_权重,道具id_权重
/// </summary>
public class GroupJsonData : JsonBaseData
{
    public string id { get; set; }
    public string ItemID_Weight;
}

/// <summary>
/// 道具表: 道具占的距离
/// </summary>
public class ItemJsonData : JsonBaseData
{
    public string id { get; set; }
    public float Distance;
}

/// <summary>
/// 多语言表
/// </summary>
public class LanguageJsonData : JsonBaseData
{
    public string id { get; set; }
    public string Chinese;
    public string English;
}

/// <summary>
/// 随机道具难度组: 起始和结束的道具难度id
/// </summary>
public class RandomProplevelGuoupJsonData : JsonBaseData
{
    public string id { get; set; }
    public int PropleveStartId;
    public int PropleveEndId;
}

/// <summary>
/// 常量表的id
/// </summary>
public static class ConfigConstKey
{
    public const string move_speed = "move_speed";
    public const string frequency = "frequency";
    public const string energyAdd = "energyAdd";
    public const string energyReduce = "energyReduce";
    public const string energyPer = "energyPer";
    public const string accAdd = "accAdd";
    public const string InitialGravity = "InitialGravity";
    public const string clickSmoothTime = "clickSmoothTime";
    public const string ReverseForceCoefficient = "ReverseForceCoefficient";
    public const string SlidingForceCoefficient = "SlidingForceCoefficient";
    public const string ResurrectionMoney = "ResurrectionMoney";
    public const string money_plus_money = "money_plus_money";
    public const string car_speed = "car_speed";
    public const string car_time = "car_time";
    public const string gou_speed = "gou_speed";
    public const string gou_time = "gou_time";
    public const string womanDistance = "womanDistance";
    public const string womanMaxForce = "womanMaxForce";
    public const string womanForceTimeInterval = "womanForceTimeInterval";
    public const string ProplevelRandomId = "ProplevelRandomId";
}
