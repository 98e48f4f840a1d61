/*
 * Marks the assigned Graphic's vertices dirty every frame so mesh effects rerun, and Reset fills
 * it from this object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo.UIGradient
{
    public class SetDirty : MonoBehaviour
    {
        public Graphic m_graphic;

        void Reset()
        {
            m_graphic = GetComponent<Graphic>();
        }
        void Update()
        {
            m_graphic.SetVerticesDirty();
        }
    }
}
