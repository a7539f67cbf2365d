/*
 * Names objects by path for the text host and prints what the screen shows. Path and Find use the
 * same naming in opposite directions: each object's name gets an index in brackets when siblings
 * share it, and names are joined by slashes from a root, meaning an object in Player.Objects with
 * no parent. Print walks Player.Objects and skips inactive objects and everything inside a card.
 * It writes one line for each object that shows text, a sprite, a fill, a toggle, a slider or a
 * card, or that can be clicked, followed by its world position.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Solitaire.Host
{
    // What the screen shows, and the paths that name its objects.
    public static class HostScreen
    {
        public static string Path(GameObject go)
        {
            // Path recurses up to the root, so it names every ancestor: the Play button under the
            // root Loader is Loader/Play.
            string name = Name(go, Children(go.transform.parent));
            return go.transform.parent == null ? name : Path(go.transform.parent.gameObject) + "/" + name;
        }
        public static GameObject Find(string path)
        {
            // Each part is matched only among the children of the previous match, starting from
            // the roots; the first part with no match gives null.
            GameObject found = null;
            foreach (string part in path.Split('/'))
            {
                List<GameObject> level = Children(found == null ? null : found.transform);
                // Matching goes through Name on the same sibling list, so a duplicated name is
                // found only with its index, e.g. Text[1], never as plain Text.
                found = level.FirstOrDefault(o => Name(o, level) == part);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }
        // The root objects, or a parent's children
        static List<GameObject> Children(Transform parent)
        {
            // Roots follow the order of Player.Objects and children follow transform order; these
            // orders fix the indexes that Path and Find use.
            return parent == null ? Player.Objects.Where(o => o.transform.parent == null).ToList() : Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject).ToList();
        }
        static string Name(GameObject go, List<GameObject> siblings)
        {
            List<GameObject> same = siblings.Where(o => o.name == go.name).ToList();
            // e.g. for siblings A, B, A, the second A is A[1] and B stays B.
            return same.Count > 1 ? go.name + "[" + same.IndexOf(go) + "]" : go.name;
        }
        static bool InCard(Transform t) => t != null && (t.GetComponent<GameplayCard>() != null || InCard(t.parent));
        static Sprite SpriteOf(GameObject go) => go.GetComponent<Image>() != null ? go.GetComponent<Image>().sprite : go.GetComponent<SpriteRenderer>() != null ? go.GetComponent<SpriteRenderer>().sprite : null;
        /// <summary>
        /// Active children are visited depth-first, each before its own descendants; an inactive
        /// child is skipped together with its whole subtree.
        /// </summary>
        static IEnumerable<GameObject> Inside(Transform t) => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).Where(o => o.activeSelf).SelectMany(o => Inside(o.transform).Prepend(o));
        public static string Print()
        {
            StringBuilder sb = new StringBuilder();
            // a card is one line: its face when it lies face up, else its back, then the sprite of each active object inside it
            foreach (GameObject go in Player.Objects.Where(o => o.activeInHierarchy && !InCard(o.transform.parent)))
            {
                string line = "";
                TMP_Text text = go.GetComponent<TMP_Text>();
                Sprite sprite = SpriteOf(go);
                GameplayCard card = go.GetComponent<GameplayCard>();
                if (text != null)
                {
                    line += " \"" + text.text.Replace("\n", "\\n") + "\"";
                }
                if (sprite != null)
                {
                    line += " [" + sprite.name + "]";
                }
                // Fill is shown only below 1, rounded to two places: 0.456 prints as fill 0.46.
                if (go.GetComponent<Image>() != null && go.GetComponent<Image>().fillAmount < 1)
                {
                    line += " fill " + go.GetComponent<Image>().fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
                }
                if (go.GetComponent<Toggle>() != null)
                {
                    line += go.GetComponent<Toggle>().isOn ? " on" : " off";
                }
                if (go.GetComponent<Slider>() != null)
                {
                    line += " =" + go.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture);
                }
                if (card != null && card.MainElementsObject != null)
                {
                    // For a turn about Y by angle a, y is sin(a/2), so up to 60 degrees counts as
                    // face up and a 180-degree flip (y = 1) as face down.
                    line += System.Math.Abs(card.MainElementsObject.transform.localRotation.y) < 0.5f ? " face up [" + card.CardSuitAndValueSpriteRenderer.sprite.name + "]" : " face down [" + card.CardShirtSpriteRenderer.sprite.name + "]";
                    foreach (Sprite inside in Inside(go.transform).Where(o => o != card.CardSuitAndValueSpriteRenderer.gameObject && o != card.CardShirtSpriteRenderer.gameObject).Select(SpriteOf).Where(i => i != null).Distinct())
                    {
                        line += " [" + inside.name + "]";
                    }
                }
                // also what can be clicked though it shows nothing: buttons, toggles, objects with OnMouseDown/OnMouseUp
                if (line != "" || go.GetComponents<MonoBehaviour>().Any(m => m is IPointerClickHandler || new[] { "OnMouseDown", "OnMouseUp" }.Any(n => m.GetType().GetMethod(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)))
                {
                    Vector3 p = go.transform.position;
                    // Only x and y are printed, to two places, with a period as the decimal point
                    // in any culture.
                    sb.AppendLine(Path(go) + line + string.Format(CultureInfo.InvariantCulture, " @({0:0.##}, {1:0.##})", p.x, p.y));
                }
            }
            return sb.ToString();
        }
    }
}
