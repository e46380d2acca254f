/*
 * Stand-in for the Unity engine's Transform: a parent chain of local position, Euler rotation
 * (applied in Unity's Z, X, Y order) and scale. Setting the parent keeps the local values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform m_parent;
        readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (m_parent != null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null) value.m_children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
        }

        /// The parents' angles added to the local ones: exact while the rotations share an axis.
        public Vector3 eulerAngles
        {
            get { return m_parent == null ? localEulerAngles : m_parent.eulerAngles + localEulerAngles; }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = Vector3.Scale(localScale, p);
            v = Rotate(v, localEulerAngles.z, 0, 1);
            v = Rotate(v, localEulerAngles.x, 1, 2);
            v = Rotate(v, localEulerAngles.y, 2, 0);
            v = v + localPosition;
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }

        // Turns the axis pair (a, b) by p_degrees, a towards b.
        static Vector3 Rotate(Vector3 v, float p_degrees, int a, int b)
        {
            double r = p_degrees * Math.PI / 180.0;
            float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
            float va = v[a], vb = v[b];
            v[a] = va * cos - vb * sin;
            v[b] = va * sin + vb * cos;
            return v;
        }

        internal void CopyLocal(Transform t)
        {
            localPosition = t.localPosition;
            localEulerAngles = t.localEulerAngles;
            localScale = t.localScale;
        }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
    }
}
