/*
 * 测试开关: hero movement, sideways sway, item spawning and dying, all on.
 */
public static class ceshi
{
    public static bool isMove = true;
    public static bool isOffsetX = true;
    public static bool isShuaxinDaoju = true;
    public static bool isDie = true;
}
