/*
 * The player's hero: its sprite data (type Hero) and the THero that SpritesManager3D holds.
 */
using Eldara.Game.Sprite;

public class PlayerGameInfo : Singleton<PlayerGameInfo>
{
    private SpriteData data;

    public SpriteData Data
    {
        get
        {
            // Created on first read: a pooled SpriteData gets a fresh id from GameDta and Type
            // Hero, and later reads return that same object.
            if (data == null)
            {
                data = ScriptPool<SpriteData>.GetIdleObject();
                data.spriteId = GameDta.Instance.spriteId;
                data.Type = SpriteType.Hero;
                data.name = SpriteType.Hero.ToString();
            }
            return data;
        }
    }

    public THero Hero
    {
        get { return SpritesManager3D.Instance.hero as THero; }
    }

    public bool IsHero(SpriteData spriteData)
    {
        // This is a reference test, so before Data is first read every argument gives false.
        return spriteData != null && spriteData == data;
    }
}
