// Does Unity's part: stands in for the Unity player's screen (what the active views and the scene show).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Launcher
{
    /// <summary>What the screen shows, as text: the active views with their widgets, then the clickable objects.</summary>
    public static class ScreenText
    {
        /// <summary>
        /// Instance non-public flags for reading private fields of DockPlatform and LineRenderer by
        /// reflection. Show depends on those field names staying as written here: if a field is not
        /// found, GetField returns null and the GetValue call throws.
        /// </summary>
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Builds the screen text in four sections, in this order: each active view with its
        /// widgets, the visible dock platforms, the clickable objects with screen coordinates, and
        /// the lines on the open star map. When nothing qualifies, the result is an empty string.
        /// </summary>
        public static string Show(Scene scene)
        {
            var sb = new StringBuilder();
            // One script can appear in several view entries, registered under several names.
            // Grouping by script prints each script once, with all its names joined.
            var views = scene.Views.GroupBy(v => v.Script).ToList();
            // Holds every view's object, active or not. OwnerView uses it so that a widget inside
            // a nested view is listed only under that nested view, not also under the view around
            // it.
            var viewObjects = new HashSet<GameObject>(views.Select(g => g.Key.gameObject));

            // Inactive views print nothing, but their objects stay in viewObjects, so their
            // widgets are still kept out of the views that enclose them.
            foreach (var group in views.Where(g => g.Key.gameObject.activeInHierarchy))
            {
                var script = group.Key;
                // For example, static names "Shop" and "Trade" plus entry name "Shop" give the
                // heading "Shop / Trade".
                var names = group.SelectMany(v => v.StaticNames).Concat(group.Select(v => v.Name)).Distinct();
                sb.Append("== ").Append(string.Join(" / ", names)).Append(" (").Append(script.GetType().Name).Append(")\n");

                // Texts already shown as part of an input, button, toggle or dropdown go into this
                // set. Only a Text outside it gets its own line, which works because a widget is
                // met before the Text objects under it.
                var consumed = new HashSet<Text>();
                foreach (var c in script.gameObject.GetComponentsInChildren<Component>())
                {
                    // Skips components that belong to a nested view, which gets its own section.
                    if (OwnerView(c.gameObject, viewObjects) != script.gameObject) continue;
                    switch (c)
                    {
                        case InputField input:
                            // Every Text under the input, such as the placeholder and the shown
                            // text, is consumed; the line shows input.text instead.
                            consumed.UnionWith(input.gameObject.GetComponentsInChildren<Text>());
                            Line(sb, "input", input, script, Quote(input.text));
                            break;
                        case Button button:
                            var label = button.GetComponentInChildren<Text>();
                            if (label != null) consumed.Add(label);
                            // A button that is not interactable prints as "button (off)", the same
                            // state that Game.Press refuses. A button with no Text prints an empty
                            // label.
                            Line(sb, button.interactable ? "button" : "button (off)", button, script, Quote(label?.text ?? ""));
                            break;
                        case Toggle toggle:
                            consumed.UnionWith(toggle.gameObject.GetComponentsInChildren<Text>());
                            Line(sb, "toggle", toggle, script, toggle.isOn ? "on" : "off");
                            break;
                        case Dropdown dropdown:
                            consumed.UnionWith(dropdown.gameObject.GetComponentsInChildren<Text>());
                            // An empty options list prints "" rather than indexing into it.
                            var option = dropdown.options.Count > 0 ? dropdown.options[dropdown.value].text : "";
                            Line(sb, "dropdown", dropdown, script, Quote(option));
                            break;
                        case Slider slider:
                            // For example, value 3 with maximum 10 prints "3 / 10".
                            Line(sb, "slider", slider, script, slider.value.ToString(CultureInfo.InvariantCulture) + " / " +
                                                               slider.maxValue.ToString(CultureInfo.InvariantCulture));
                            break;
                        // An image with an icon or a colour; a fill under way (a lock, a cooldown) as a percentage.
                        case Image image when image.sprite != null || !image.color.Equals(Color.white) || image.fillAmount > 0f && image.fillAmount < 1f:
                            // An image is listed only for a sprite, a non-white tint or a partial
                            // fill, so plain white panels stay out. A fillAmount of 0.25 adds "25
                            // %". Empty parts are trimmed off the ends.
                            bool filling = image.fillAmount > 0f && image.fillAmount < 1f;
                            Line(sb, "image", image, script, ((image.sprite != null ? image.sprite.name : "") + " " +
                                                              (image.color.Equals(Color.white) ? "" : ((Color32)image.color).ToString()) + " " +
                                                              (filling ? (image.fillAmount * 100f).ToString("0", CultureInfo.InvariantCulture) + " %" : "")).Trim());
                            break;
                        // Empty texts are skipped.
                        case Text text when !consumed.Contains(text) && text.text.Length > 0:
                            Line(sb, "text", text, script, Quote(text.text));
                            break;
                    }
                }
            }

            // The station's dock platforms that are in sight: the name plate and the containers standing on it.
            foreach (var dock in EngineHost.AllObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<DockPlatform>())
                         .Where(dock => dock != null && dock.PlatformIsVisible))
            {
                // The name plate's text and the containers list are read from private fields of
                // DockPlatform. Only containers whose own active flag is set are counted, giving
                // for example a line like: == dock platform P1: "7", containers 2.
                var plate = (TextMesh)typeof(DockPlatform).GetField("_textDockNumber1Mesh", Private).GetValue(dock);
                var containers = (List<GameObject>)typeof(DockPlatform).GetField("_containersOnPlatform", Private).GetValue(dock);
                sb.Append("== dock platform ").Append(dock.name).Append(": ").Append(Quote(plate.text))
                    .Append(", containers ").Append(containers.Count(c => c.activeSelf)).Append('\n');
            }

            // Active objects with an enabled Collider2D, listed with screen coordinates for the
            // tap command.
            var clickable = EngineHost.AllObjects
                .Where(go => go.activeInHierarchy && go.GetComponent<Collider2D>() is Collider2D col && col.enabled)
                .ToList();
            // Without a main camera no coordinates can be computed, so the whole objects section
            // is left out.
            if (clickable.Count > 0 && Camera.main != null)
            {
                sb.Append("== objects (tap x y)\n");
                foreach (var go in clickable)
                {
                    // Space is seen through the main camera, the star map through the map camera (the editor's through the main one).
                    var camera = go.tag.StartsWith("Map") && !MainObjectScript.IsEditMode ? scene.MapCamera : Camera.main;
                    // Screen pixels with the origin at the bottom left, rounded by Point.
                    var p = camera.WorldToScreenPoint(go.transform.position);
                    sb.Append("  ").Append(go.name).Append(" [").Append(go.tag).Append("] at ").Append(Point(p.x, p.y));
                    // The name written on the object (a system's or a ship's).
                    if (go.GetComponentInChildren<TextMesh>() is TextMesh label && label.text.Length > 0) sb.Append(' ').Append(Quote(label.text));
                    sb.Append('\n');
                }
            }
            // The lines drawn on the open star map (the route, the jump's course and radius, the orbits): their ends, or a circle.
            var lines = MainController.MapState == MapStateEnum.Empty || MainObjectScript.IsEditMode ? new List<LineRenderer>()
                : EngineHost.AllObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<LineRenderer>()).Where(line => line != null).ToList();
            foreach (var line in lines)
            {
                // Reads the private _positions array. Points exactly at the world origin are
                // dropped, and each remaining point goes through the map camera; a line left with
                // no points prints nothing.
                var points = ((Vector3[])typeof(LineRenderer).GetField("_positions", Private).GetValue(line)).Where(p => !p.Equals(Vector3.zero))
                    .Select(p => scene.MapCamera.WorldToScreenPoint(p)).ToList();
                if (points.Count == 0) continue;
                // Up to 4 points print as a chain. More points are summed up as a circle, using
                // the centre and half the width of their bounding box: x 100..300 and y 50..250
                // give "circle around 200 150 radius 100".
                float left = points.Min(p => p.x), right = points.Max(p => p.x), bottom = points.Min(p => p.y), top = points.Max(p => p.y);
                sb.Append("  line ").Append(line.name).Append(": ").Append(points.Count <= 4
                    ? string.Join(" -> ", points.Select(p => Point(p.x, p.y)))
                    : "circle around " + Point((left + right) / 2, (bottom + top) / 2) + " radius " + ((right - left) / 2).ToString("0", CultureInfo.InvariantCulture)).Append('\n');
            }
            // Removes the newline after the last line.
            return sb.ToString().TrimEnd('\n');
        }

        /// <summary>
        /// Whole numbers in the invariant culture: 12.6 and 40.2 give "13 40".
        /// </summary>
        static string Point(float x, float y) => x.ToString("0", CultureInfo.InvariantCulture) + " " + y.ToString("0", CultureInfo.InvariantCulture);

        static void Line(StringBuilder sb, string kind, Component c, Component view, string value) =>
            sb.Append("  ").Append(kind).Append(' ').Append(PathOf(c, view.gameObject)).Append(": ").Append(value).Append('\n');

        /// <summary>
        /// Newlines are escaped so that each widget stays on one output line.
        /// </summary>
        static string Quote(string s) => "\"" + s.Replace("\n", "\\n") + "\"";

        // The nearest view that holds the object.
        static GameObject OwnerView(GameObject go, HashSet<GameObject> views)
        {
            // Starts at the object itself, so a view's own object returns itself; returns null
            // when no ancestor is a view.
            for (Transform t = go.transform; t != null; t = t.parent)
                if (views.Contains(t.gameObject)) return t.gameObject;
            return null;
        }

        /// <summary>The object's name, with its parent's when the parent is not the view itself.</summary>
        public static string PathOf(Component c, GameObject view)
        {
            var parent = c.transform.parent;
            // Only one parent level is added. A button Ok under Footer inside the view gives
            // "Footer/Ok"; directly under the view it gives "Ok". Game.Press matches this form
            // too.
            return parent == null || parent.gameObject == view ? c.name : parent.name + "/" + c.name;
        }

        /// <summary>The button's label: its first active text.</summary>
        public static string Label(Button button) => button.GetComponentInChildren<Text>()?.text ?? "";

        /// <summary>
        /// Unlike Show, this does not filter out nested views, so Game.Press also finds buttons of
        /// views nested inside this one.
        /// </summary>
        public static IEnumerable<Button> ButtonsIn(GameObject view) => view.GetComponentsInChildren<Button>();

        public static IEnumerable<InputField> InputsIn(GameObject view) => view.GetComponentsInChildren<InputField>();
    }
}
