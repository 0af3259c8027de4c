/*
 * Shows a character portrait from Body and Face child images, loading sprites from Resources under
 * a folder for each character. Init picks the character and sets the default body and face. Start
 * must run before Init, since it looks up the two images.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvimex.UI
{
	public class Stand : MonoBehaviour
	{
		private Image body, face;

		private string charaPath;

		private void Start()
		{
			body = transform.FindChild("Body").GetComponent<Image>();
			face = transform.FindChild("Face").GetComponent<Image>();
		}

		public void Init(string chara)
		{
			charaPath = "Image/Stand/" + chara + "/";
			SetBody("main_01");
			SetFace("face_01");
		}

		public void SetBody(string path)
		{
			var sprite = Resources.Load(charaPath + path, typeof(Sprite)) as Sprite;
			body.sprite = sprite;
		}

		public void SetFace(string path)
		{
			var sprite = Resources.Load(charaPath + path, typeof(Sprite)) as Sprite;
			face.sprite = sprite;
		}
	}
}
