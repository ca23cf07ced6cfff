/*
 * Stand-in for Vectrosity 2.x (namespace Vectrosity, array-based API): VectorLine with its line type,
 * joins, points, width, colour and material. MakeCircle computes the circle points into the line's point
 * array; Draw, Draw3D, Draw3DAuto and SetTextureScale only record state, nothing is drawn.
 */
using System;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous,
		Discrete
	}

	public enum Joins
	{
		Fill,
		Weld,
		None
	}

	public class VectorLine
	{
		public string name;
		/// <summary>The points array passed in (the caller's array, as in Vectrosity 2.x); null for a 3D line.</summary>
		public Vector2[] points2;
		/// <summary>The points array passed in; null for a 2D line.</summary>
		public Vector3[] points3;
		public Color color;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Joins joins;
		public bool continuousTexture;
		public float textureScale;

		// Recorded drawing state (stand-in only).
		public int drawCount;
		public bool drawn3D;
		public bool drawing3DAuto;

		public VectorLine(string lineName, Vector2[] linePoints, Color color, Material lineMaterial, float width, LineType lineType, Joins joins)
		{
			Init(lineName, color, lineMaterial, width, lineType, joins);
			points2 = linePoints;
		}

		public VectorLine(string lineName, Vector3[] linePoints, Color color, Material lineMaterial, float width)
			: this(lineName, linePoints, color, lineMaterial, width, LineType.Discrete, Joins.None)
		{
		}

		public VectorLine(string lineName, Vector3[] linePoints, Color color, Material lineMaterial, float width, LineType lineType, Joins joins)
		{
			Init(lineName, color, lineMaterial, width, lineType, joins);
			points3 = linePoints;
		}

		void Init(string lineName, Color color, Material lineMaterial, float width, LineType lineType, Joins joins)
		{
			name = lineName;
			this.color = color;
			material = lineMaterial;
			lineWidth = width;
			this.lineType = lineType;
			this.joins = joins;
		}

		public void Draw()
		{
			drawCount++;
			drawn3D = false;
		}

		public void Draw3D()
		{
			drawCount++;
			drawn3D = true;
		}

		public void Draw3DAuto()
		{
			Draw3D();
			drawing3DAuto = true;
		}

		public void SetTextureScale(float textureScale)
		{
			this.textureScale = textureScale;
		}

		public void MakeCircle(Vector3 origin, float radius, int segments)
		{
			MakeCircle(origin, new Vector3(0f, 0f, 1f), radius, segments, 0f);
		}

		public void MakeCircle(Vector3 origin, float radius, int segments, float pointRotation)
		{
			MakeCircle(origin, new Vector3(0f, 0f, 1f), radius, segments, pointRotation);
		}

		public void MakeCircle(Vector3 origin, Vector3 upVector, float radius, int segments)
		{
			MakeCircle(origin, upVector, radius, segments, 0f);
		}

		/// <summary>
		/// Puts segments line segments on the circle around origin, in the plane whose normal is upVector
		/// (2D lines: the screen plane). The first point lies along the plane's first axis (screen x for 2D
		/// and for upVector = forward), turned clockwise by pointRotation degrees. A continuous line needs
		/// segments + 1 points (the last closes the circle), a discrete one two points per segment.
		/// </summary>
		public void MakeCircle(Vector3 origin, Vector3 upVector, float radius, int segments, float pointRotation)
		{
			int count = points2 != null ? points2.Length : (points3 != null ? points3.Length : 0);
			int needed = lineType == LineType.Continuous ? segments + 1 : segments * 2;
			if (segments < 3 || count < needed) {
				Debug.LogError("VectorLine.MakeCircle: line \"" + name + "\" has " + count + " points, a " + lineType
					+ " circle of " + segments + " segments needs " + needed);
				return;
			}

			// Plane axes u, v with u x v = normal, so angles grow counter-clockwise seen from the normal's tip.
			float nx = upVector.x, ny = upVector.y, nz = upVector.z;
			float nlen = (float)Math.Sqrt(nx * nx + ny * ny + nz * nz);
			if (nlen < 1e-6f) {
				nx = 0f; ny = 0f; nz = 1f;
			} else {
				nx /= nlen; ny /= nlen; nz /= nlen;
			}
			float ux, uy, uz;
			if (Math.Abs(ny) < 0.999f) {
				// u = normalize(worldUp x n)
				ux = nz; uy = 0f; uz = -nx;
			} else {
				// n along world up: u = n x worldRight
				ux = 0f; uy = nz; uz = -ny;
			}
			float ulen = (float)Math.Sqrt(ux * ux + uy * uy + uz * uz);
			ux /= ulen; uy /= ulen; uz /= ulen;
			// v = n x u
			float vx = ny * uz - nz * uy, vy = nz * ux - nx * uz, vz = nx * uy - ny * ux;

			double step = 2.0 * Math.PI / segments;
			double start = -pointRotation * Math.PI / 180.0;
			for (int i = 0; i < segments; i++) {
				double a0 = start + i * step;
				double a1 = start + (i + 1) * step;
				if (lineType == LineType.Continuous) {
					SetPoint(i, origin, (float)Math.Cos(a0) * radius, (float)Math.Sin(a0) * radius, ux, uy, uz, vx, vy, vz);
					if (i == segments - 1) {
						SetPoint(segments, origin, (float)Math.Cos(start) * radius, (float)Math.Sin(start) * radius, ux, uy, uz, vx, vy, vz);
					}
				} else {
					SetPoint(2 * i, origin, (float)Math.Cos(a0) * radius, (float)Math.Sin(a0) * radius, ux, uy, uz, vx, vy, vz);
					SetPoint(2 * i + 1, origin, (float)Math.Cos(a1) * radius, (float)Math.Sin(a1) * radius, ux, uy, uz, vx, vy, vz);
				}
			}
		}

		void SetPoint(int index, Vector3 origin, float a, float b, float ux, float uy, float uz, float vx, float vy, float vz)
		{
			if (points2 != null) {
				points2[index] = new Vector2(origin.x + a, origin.y + b);
			} else {
				points3[index] = new Vector3(origin.x + a * ux + b * vx, origin.y + a * uy + b * vy, origin.z + a * uz + b * vz);
			}
		}

		/// <summary>Vectrosity destroys the line's objects; the stand-in has none, so it only clears the reference.</summary>
		public static void Destroy(ref VectorLine line)
		{
			line = null;
		}
	}
}
