/*
 * Tints text with a two-color gradient per four-vertex group. Each vertex takes an entry from
 * UIGradientUtils.VerticePositions by index mod 4 and maps it through a matrix built from m_angle.
 * Its color is then multiplied by m_color2 blended toward m_color1 by the resulting y.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo.UIGradient
{
    [AddComponentMenu("UI/Effects/Text Gradient")]
    public class UITextGradient : BaseMeshEffect
    {
        [Range(-180f, 180f)]
        public float m_angle;
        public Color m_color1 = Color.white;
        public Color m_color2 = Color.white;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (enabled)
            {
                var dir = UIGradientUtils.RotationDir(m_angle);
                UIGradientUtils.Matrix2x3 local = UIGradientUtils.LocalPositionMatrix(new Rect(0,0,1,1), dir);
                UIVertex vertex = new UIVertex();

                for (int i = 0; i < vh.currentVertCount; i++)
                {
                    vh.PopulateUIVertex(ref vertex, i);

                    var position = UIGradientUtils.VerticePositions[i%4];
                    var localPosition = local * position;

                    // Color.Lerp clamps, so y of 0 or below gives m_color2 and y of 1 or above
                    // gives m_color1.
                    vertex.color *= Color.Lerp(m_color2, m_color1, localPosition.y);
                    vh.SetUIVertex(vertex, i);
                }
            }
        }

    }
}
