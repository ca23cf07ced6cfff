/*
 * Stand-in for 2D Toolkit (tk2d): sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite), text meshes
 * (tk2dTextMesh), UI items (tk2dUIItem) and the sprite collection type (tk2dSpriteCollectionData).
 * Nothing is drawn. Sprites keep their sprite id; ids come from a collection that hands out one id per
 * sprite name (an unknown name gets the next id).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stand-in for tk2d's sprite collection. Here it only holds the name table: each name gets one id,
/// in order of first use, starting at 1 (id 0 is the sprite a scene object shows before any name is set).
/// All sprites share Default unless given another collection.
/// </summary>
public class tk2dSpriteCollectionData
{
	public static readonly tk2dSpriteCollectionData Default = new tk2dSpriteCollectionData();

	readonly Dictionary<string, int> idsByName = new Dictionary<string, int>();
	readonly List<string> namesById = new List<string> { null };

	public int GetSpriteIdByName(string name)
	{
		lock (idsByName) {
			int id;
			if (!idsByName.TryGetValue(name, out id)) {
				id = namesById.Count;
				idsByName[name] = id;
				namesById.Add(name);
			}
			return id;
		}
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	tk2dSpriteCollectionData collection;
	Color _color = new Color(1f, 1f, 1f, 1f);
	int _spriteId;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection ?? tk2dSpriteCollectionData.Default; }
		set { collection = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	public int GetSpriteIdByName(string name)
	{
		return Collection.GetSpriteIdByName(name);
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	string _text = string.Empty;

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	/// <summary>tk2d rebuilds the mesh here; the stand-in draws nothing.</summary>
	public void Commit()
	{
	}
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;
	public event Action<tk2dUIItem> OnClickUIItem;

	/// <summary>A click as if pressed and released on the item: raises OnClick, then OnClickUIItem.</summary>
	public void SimulateClick()
	{
		if (OnClick != null) {
			OnClick();
		}
		if (OnClickUIItem != null) {
			OnClickUIItem(this);
		}
	}
}

namespace tk2dRuntime.TileMap
{
	// Player.cs has `using tk2dRuntime.TileMap;` and uses nothing from it; this keeps the namespace in existence.
	internal static class TileMapNamespacePlaceholder
	{
	}
}
