// Stand-in for the character rig art package: holds the rig's sprite renderers; ReplaceSprite/ReplaceTexture put a sprite made from a texture on them.
using System.Collections.Generic;
using UnityEngine;

namespace Assets.FantasyHeroes.Scripts
{
    public class Character : MonoBehaviour
    {
        public SpriteRenderer HeadRenderer;
        public SpriteRenderer EarsRenderer;
        public SpriteRenderer EyesRenderer;
        public SpriteRenderer HelmetRenderer;
        public SpriteRenderer ShieldRenderer;
        public SpriteRenderer PrimaryMeleeWeaponRenderer;
        public SpriteRenderer SecondaryMeleeWeaponRenderer;
        public List<SpriteRenderer> BodyRenderers = new List<SpriteRenderer>();
        public List<SpriteRenderer> ArmorRenderers = new List<SpriteRenderer>();

        public static void ReplaceSprite(SpriteRenderer spriteRenderer, Texture2D texture)
        {
            spriteRenderer.sprite = new Sprite { name = texture.name };
        }

        public static void ReplaceTexture(List<SpriteRenderer> spriteRenderers, Texture2D texture)
        {
            foreach (SpriteRenderer spriteRenderer in spriteRenderers)
            {
                ReplaceSprite(spriteRenderer, texture);
            }
        }
    }
}
