/*
 * A property attribute that carries a label and a hideWhenZero flag. Only the parameterless
 * constructor sets the flag itself, to true, and the label stays null unless the three-argument
 * constructor is used.
 */
namespace VALVAVEL.Atributes

{
    using UnityEngine;

    public class ProgressBarAttribute : PropertyAttribute
    {
        public bool hideWhenZero;
        public string label;

        public ProgressBarAttribute() { hideWhenZero = true; }

        public ProgressBarAttribute(bool hideWhenZero) { this.hideWhenZero = hideWhenZero; }

        public ProgressBarAttribute(bool hideWhenZero, string label)
        {
            this.hideWhenZero = hideWhenZero;
            this.label = label;
        }
    }
}
