/*
 * Unity component linking a GameObject back to its owning TActor.
 */
using UnityEngine;
using Eldara.Game.Sprite;

public class SpriteRef : MonoBehaviour {
    public TActor spriteClass;
}
