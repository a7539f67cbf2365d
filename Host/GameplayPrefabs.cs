/*
 * Registers, once, builders for the Gameplay prefabs under resource paths: the card, one card
 * effect per effect value (and one per world for four of them), and one temporary effect. Each
 * builder puts its children into its component's fields. It also gives the animators clips whose
 * end callbacks turn the card face, destroy the card, or apply and then destroy an effect. The
 * effect loop reads Game.Instance.WorldCount, so the game instance must exist before Register
 * runs.
 */
using System.Collections.Generic;
using UnityEngine;
using B = Solitaire.Host.Build;

namespace Solitaire.Host
{
    // The Gameplay scene's prefabs: the card, its effects and its temporary effect, with what their clips do at their end.
    public static class GameplayPrefabs
    {
        public const string Card = "Prefabs/Card";

        public static void Register()
        {
            // The card is registered first, so finding it means every registration below has
            // already run, and a repeat call registers nothing twice.
            if (Resources.Load<GameObject>(Card) != null)
            {
                return;
            }
            Resources.RegisterPrefab(Card, BuildCard);
            // Starts at 1, so effect value 0 gets no prefab, and stops before EnumCount.
            for (int e = 1; e < (int)CardEffects.EnumCount; e++)
            {
                // Dublicat, Block, Unblock and Burn look after the world
                for (int w = e >= 2 && e <= 5 ? 1 : 0; w <= (e >= 2 && e <= 5 ? Game.Instance.WorldCount : 0); w++)
                {
                    // Effects 2 to 5 run w from 1 to WorldCount, and the others only w = 0. With
                    // five worlds, effect 3 gives "Card Effect 3 Type 1" to "Card Effect 3 Type
                    // 5", while effect 1 gives just "Card Effect 1".
                    string name = "Card Effect " + e + (w > 0 ? " Type " + w : "");
                    bool stamps = (CardEffects)e == CardEffects.KingStamp;
                    // name and stamps are declared inside the loop body, so each lambda keeps its
                    // own values; capturing the for variables e or w would see their last values
                    // when the builder runs later.
                    Resources.RegisterPrefab("Prefabs/Card Effects/" + name, () => Effect(name, stamps));
                }
            }
            // One shared temporary-effect prefab; its two sprites get no texture path here, unlike
            // the card effects.
            Resources.RegisterPrefab("Prefabs/Card Temp Effects/Card Temp Effect", () =>
            {
                GameplayCardTempEffect t = B.Add<GameplayCardTempEffect>("Card Temp Effect");
                t.CardEffectSpriteRendererBack = B.Sprite("Back", t.transform);
                t.CardEffectSpriteRendererFront = B.Sprite("Front", t.transform);
                return t.gameObject;
            });
        }

        /// <summary>
        /// Everything visible on the face sits under Main Elements so Face can turn it alone; the
        /// arrow and the collider hang on the root and keep their rotation.
        /// </summary>
        private static GameObject BuildCard()
        {
            GameplayCard card = B.Add<GameplayCard>("Card");
            Transform main = B.Object("Main Elements", card.transform).transform;
            card.MainElementsObject = main.gameObject;
            card.CardShirtSpriteRenderer = B.Sprite("Shirt", main);
            card.CardSuitAndValueSpriteRenderer = B.Sprite("Face", main);
            // Off hides each object and returns its GameObject, which is what these fields store.
            card.CardSelectionBorderObject = Off(B.Sprite("Selection Border", main, "Textures/Cards/Card Selection Border"));
            card.CardExtraSelectionBorderObject = Off(B.Sprite("Extra Selection Border", main, "Textures/Cards/Card Extra Selection Border"));
            card.CardLockerObject = Off(B.Sprite("Locker", main, "Textures/Cards/Card Locker"));
            card.EffectsParentObject = B.Object("Effects", main);
            card.LayerBackText = B.Text("Layer Back", main);
            card.LayerFrontText = B.Text("Layer Front", main);
            // The text components stay in their fields; only their objects start hidden.
            Off(card.LayerBackText);
            Off(card.LayerFrontText);
            card.ArrowObject = Off(B.Sprite("Arrow", card.transform, "Textures/Cards/Card Arrow"));
            card.Rigidbody = card.gameObject.AddComponent<Rigidbody2D>();
            card.Animator = card.gameObject.AddComponent<Animator>();
            // Enable and Rotate end with the face up, Disable with the face down; the disappearances remove the card
            card.Animator.AddClip("Enable", Constants.CardRotationTime, a => Face(a, 0f));
            card.Animator.AddClip("Rotate", Constants.CardRotationTime, a => Face(a, 0f));
            card.Animator.AddClip("Disable", Constants.CardRotationTime, a => Face(a, 180f));
            // Both disappearance clips last one second and end by calling the card's Destroy.
            card.Animator.AddClip("Effective Disappearance Active", 1f, a => a.GetComponent<GameplayCard>().Destroy());
            card.Animator.AddClip("Effective Disappearance Deactivate", 1f, a => a.GetComponent<GameplayCard>().Destroy());
            // Clicks and contacts come through this child: it carries the "Card" tag and a box of
            // Constants.CardSize, and its events component points back at the card.
            GameObject collider = B.Object("Collider", card.transform);
            collider.tag = "Card";
            collider.AddComponent<BoxCollider2D>().size = Constants.CardSize;
            collider.AddComponent<GameplayCardColliderEvents>().Card = card;
            return card.gameObject;
        }

        /// <summary>
        /// Replaces the whole local rotation of Main Elements, so any X or Z tilt is reset as well;
        /// y = 180 shows the back and y = 0 the front.
        /// </summary>
        private static void Face(Animator animator, float y)
        {
            animator.GetComponent<GameplayCard>().MainElementsObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, y, 0f));
        }

        private static GameObject Effect(string name, bool stamps)
        {
            GameplayCardEffect effect = B.Add<GameplayCardEffect>(name);
            // Both sides load the texture named after the prefab, so "Card Effect 3 Type 2" loads
            // "Textures/Cards/Cards Effects/Card Effect 3 Type 2".
            effect.CardEffectSpriteRendererBack = B.Sprite("Back", effect.transform, "Textures/Cards/Cards Effects/" + name);
            effect.CardEffectSpriteRendererFront = B.Sprite("Front", effect.transform, "Textures/Cards/Cards Effects/" + name);
            effect.CardEffectParameterBackText = B.Text("Parameter", effect.CardEffectSpriteRendererBack.transform);
            effect.CardEffectParameterFrontText = B.Text("Parameter", effect.CardEffectSpriteRendererFront.transform);
            effect.BackAnimator = ApplyAnimator(effect.CardEffectSpriteRendererBack.gameObject);
            effect.FrontAnimator = ApplyAnimator(effect.CardEffectSpriteRendererFront.gameObject);
            // The king stamp's jack, queen and king marks on both sides
            effect.ExtraImagesObjects = new List<GameObject>();
            // stamps is part of the condition, so other effects keep an empty list. For the stamp,
            // even i goes on the back and odd i on the front, and i / 2 + 1 picks the textures
            // Stamp 1, 1, 2, 2, 3, 3.
            for (int i = 0; stamps && i < 6; i++)
            {
                effect.ExtraImagesObjects.Add(B.Sprite("Stamp", (i % 2 == 0 ? effect.CardEffectSpriteRendererBack : effect.CardEffectSpriteRendererFront).transform, "Textures/Cards/Cards Effects/Stamp " + (i / 2 + 1)).gameObject);
            }
            return effect.gameObject;
        }

        /// <summary>
        /// Each side gets its own animator. When its Apply clip ends, it finds the effect component
        /// on the prefab root above the side, applies the effect and only then destroys it.
        /// </summary>
        private static Animator ApplyAnimator(GameObject side)
        {
            Animator animator = side.AddComponent<Animator>();
            animator.AddClip("Card Effect Apply", 0.5f, a =>
            {
                GameplayCardEffect effect = a.GetComponentInParent<GameplayCardEffect>();
                effect.Apply();
                effect.Destroy();
            });
            return animator;
        }

        /// <summary>
        /// Returns the GameObject so one call can both hide a component's object and store it;
        /// GameplayScene uses it the same way.
        /// </summary>
        public static GameObject Off(Component component)
        {
            component.gameObject.SetActive(false);
            return component.gameObject;
        }
    }
}
