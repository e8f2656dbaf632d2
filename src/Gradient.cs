/*
 * A UI mesh effect that colors each vertex of a Graphic with a two-color gradient along the
 * vertical or horizontal axis. ModifyMesh first scans the vertex stream for the mesh's extent on
 * that axis. It then rewrites every vertex color by interpolating from EndColor at the low edge to
 * StartColor at the high edge, shifted by Offset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
	[SerializeField]
	public Type GradientType;
	[SerializeField]
	[Range(-1.5f, 1.5f)]
	public float Offset;
	[SerializeField]
	private Color32 StartColor = Color.white;
	[SerializeField]
	private Color32 EndColor = Color.black;

	public enum Type
	{
		Vertical,
		Horizontal,
	}

	public override void ModifyMesh(VertexHelper helper)
	{
		if (!IsActive() || helper.currentVertCount == 0)
		{
			return;
		}

		List<UIVertex> vertexList = new List<UIVertex>();
		helper.GetUIVertexStream(vertexList);
		int nCount = vertexList.Count;

		switch (GradientType)
		{
			case Type.Vertical:
				{
					float bottomY = vertexList[0].position.y;
					float topY = vertexList[0].position.y;
					float tempY = 0f;
					// Vertex 0 seeds both bounds, so the scan runs from the end down to index 1.
					for (int i = nCount - 1; i >= 1; --i)
					{
						tempY = vertexList[i].position.y;
						if (tempY > topY)
						{
							topY = tempY;
						}
						else if (tempY < bottomY)
						{
							bottomY = tempY;
						}
					}
					// The reciprocal of the height turns y into a fraction: with bottomY 0 and
					// topY 50, y 25 gives 0.5 minus Offset, and Color32.Lerp clamps anything
					// outside 0 to 1.
					float uiElementHeight = 1 / (topY - bottomY);

					UIVertex vertex;
					vertex = new UIVertex();
					for (int i = 0; i < helper.currentVertCount; ++i)
					{
						helper.PopulateUIVertex(ref vertex, i);
						vertex.color = Color32.Lerp(EndColor, StartColor, ((vertex.position.y - bottomY) * uiElementHeight) - Offset);
						helper.SetUIVertex(vertex, i);
					}
				}
				break;

			case Type.Horizontal:
				{
					float left = vertexList[0].position.x;
					float right = vertexList[0].position.x;
					float tempX = 0f;
					for (int i = nCount - 1; i >= 1; --i)
					{
						tempX = vertexList[i].position.x;
						if (tempX > right)
						{
							right = tempX;
						}
						else if (tempX < left)
						{
							left = tempX;
						}
					}
					// This is the same mapping as the vertical case, applied to x.
					float uiElementWidth = 1 / (right - left);

					UIVertex vertex;
					vertex = new UIVertex();
					for (int i = 0; i < helper.currentVertCount; ++i)
					{
						helper.PopulateUIVertex(ref vertex, i);
						vertex.color = Color32.Lerp(EndColor, StartColor, ( (vertex.position.x - left) * uiElementWidth) - Offset);
						helper.SetUIVertex(vertex, i);
					}
				}
				break;

		}
	}
}
