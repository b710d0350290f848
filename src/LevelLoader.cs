using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays out a level from Resources/Levels/levelN.txt: one row of digits a line, 0 empty, 1 to 7
/// normal blocks, 8 hard, 9 unbreakable. The first row is at origin, columns go right by
/// spacing.x and rows go down by spacing.y, in the container's local space.
/// </summary>
public class LevelLoader : MonoBehaviour
{
	public GameObject block;
	public Transform blocksContainer;
	public Vector2 origin;
	public Vector2 spacing;
	[HideInInspector]
	public int block_count;

	List<GameObject> blocks = new List<GameObject>();

	public void loadLevel(int level) {
		for (int i = 0; i < blocks.Count; i++) {
			if (blocks[i] != null) {
				Destroy(blocks[i]);
			}
		}
		blocks.Clear();
		block_count = 0;

		TextAsset file = Resources.Load<TextAsset>("Levels/level" + level);
		string[] rows = file.text.Split('\n');
		for (int row = 0; row < rows.Length; row++) {
			string line = rows[row].Trim();
			for (int col = 0; col < line.Length; col++) {
				int type = line[col] - '0';
				if (type < 1 || type > 9) {
					continue;
				}

				GameObject o = Instantiate(block, blocksContainer);
				o.transform.localPosition = new Vector3(origin.x + col * spacing.x, origin.y - row * spacing.y, 0);
				Block b = o.GetComponent<Block>();
				b.type = type;
				if (type == 8) {
					// One hit more than the hard sprites, so each remaining hit has its sprite.
					b.hits_required = b.hardBlockSprites.Length + 1;
				} else if (type == 9) {
					b.hits_required = int.MaxValue;
				} else {
					b.hits_required = 1;
				}
				// Unbreakable blocks are not counted, so the level ends without them.
				if (type != 9) {
					block_count++;
				}
				o.SetActive(true);
				blocks.Add(o);
			}
		}
	}
}
