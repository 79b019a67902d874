// Replacement of the HOTween tweening library: the plugins that read and write the tweened values
// (a field or property found by reflection, or a named material color).
using System;
using System.Reflection;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
    // A value is tweened as an array of floats: one for a float, the components of a vector or
    // color, the euler angles of a rotation.
    public abstract class ABSTweenPlugin
    {
        internal string propertyName;
        internal bool isRelative;
        internal EaseType? easeType;
        float[] start;
        float[] change;

        // Finds what it tweens on the target; false (with a warning) when it cannot.
        internal abstract bool Bind(object target);

        internal abstract float[] Read();

        internal abstract void Write(float[] value);

        // The value given with Prop, as components like those of Read.
        internal abstract float[] Given();

        internal void Setup(bool from)
        {
            float[] current = Read();
            float[] other = Given();
            if (isRelative)
            {
                for (int i = 0; i < other.Length; i++)
                {
                    other[i] += current[i];
                }
            }
            start = from ? other : current;
            float[] end = from ? current : other;
            change = new float[start.Length];
            for (int i = 0; i < start.Length; i++)
            {
                change[i] = end[i] - start[i];
            }
        }

        internal void Apply(float eased, int cycles)
        {
            float[] value = new float[start.Length];
            for (int i = 0; i < value.Length; i++)
            {
                value[i] = start[i] + change[i] * (cycles + eased);
            }
            Write(value);
        }

        internal static float[] Components(object value)
        {
            if (value is Vector3)
            {
                Vector3 v = (Vector3)value;
                return new[] { v.x, v.y, v.z };
            }
            if (value is Quaternion)
            {
                return Components(((Quaternion)value).eulerAngles);
            }
            if (value is Color)
            {
                Color c = (Color)value;
                return new[] { c.r, c.g, c.b, c.a };
            }
            if (value is Vector2)
            {
                Vector2 v = (Vector2)value;
                return new[] { v.x, v.y };
            }
            if (value is float || value is int || value is double)
            {
                return new[] { Convert.ToSingle(value) };
            }
            // Any other type gives null, so PlugMember.Bind drops that property with a warning,
            // unlike HOTween, which also tweens types such as Vector4, Rect and strings.
            return null;
        }
    }
}

namespace Holoville.HOTween.Plugins
{
    /// <summary>Tweens the named color of a Material (Material.SetColor) to endValue, with its own ease.</summary>
    public class PlugSetColor : ABSTweenPlugin
    {
        readonly Color endValue;
        string colorName = "_Color";
        Material material;

        public PlugSetColor(Color endValue, EaseType easeType)
        {
            this.endValue = endValue;
            this.easeType = easeType;
        }

        public PlugSetColor Property(string colorName)
        {
            this.colorName = colorName;
            return this;
        }

        internal override bool Bind(object target)
        {
            material = target as Material;
            if (material == null)
            {
                Debug.LogWarning("HOTween: PlugSetColor needs a Material, not " + target.GetType().Name);
                return false;
            }
            return true;
        }

        internal override float[] Read()
        {
            return Components(material.GetColor(colorName));
        }

        internal override void Write(float[] value)
        {
            material.SetColor(colorName, new Color(value[0], value[1], value[2], value[3]));
        }

        internal override float[] Given()
        {
            return Components(endValue);
        }
    }

    // A public field or property of the target: float, Vector2, Vector3, Color, or Quaternion
    // (tweened through its euler angles).
    sealed class PlugMember : ABSTweenPlugin
    {
        readonly object endValue;
        object target;
        PropertyInfo property;
        FieldInfo field;
        Type valueType;

        internal PlugMember(object endValue)
        {
            this.endValue = endValue;
        }

        internal override bool Bind(object target)
        {
            this.target = target;
            Type type = target.GetType();
            property = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
            if (property != null && property.CanRead && property.CanWrite)
            {
                valueType = property.PropertyType;
            }
            else
            {
                property = null;
                field = type.GetField(propertyName, BindingFlags.Instance | BindingFlags.Public);
                valueType = field != null ? field.FieldType : null;
            }
            if (valueType == null)
            {
                Debug.LogWarning("HOTween: " + type.Name + " has no property or field named " + propertyName);
                return false;
            }
            float[] current = Read();
            float[] given = Components(endValue);
            if (current == null || given == null || current.Length != given.Length)
            {
                Debug.LogWarning("HOTween: can't tween " + type.Name + "." + propertyName + " to " + endValue);
                return false;
            }
            return true;
        }

        internal override float[] Read()
        {
            return Components(property != null ? property.GetValue(target, null) : field.GetValue(target));
        }

        internal override void Write(float[] v)
        {
            object value;
            if (valueType == typeof(Vector3))
            {
                value = new Vector3(v[0], v[1], v[2]);
            }
            else if (valueType == typeof(Quaternion))
            {
                value = Quaternion.Euler(v[0], v[1], v[2]);
            }
            else if (valueType == typeof(Color))
            {
                value = new Color(v[0], v[1], v[2], v[3]);
            }
            else if (valueType == typeof(Vector2))
            {
                value = new Vector2(v[0], v[1]);
            }
            else
            {
                value = Convert.ChangeType(v[0], valueType);
            }
            if (property != null)
            {
                property.SetValue(target, value, null);
            }
            else
            {
                field.SetValue(target, value);
            }
        }

        internal override float[] Given()
        {
            return Components(endValue);
        }
    }
}
