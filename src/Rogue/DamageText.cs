/*
 * Sets the text on both meshes and colours only the front one, then pushes the label upward and
 * destroys it one second later.
 */
using UnityEngine;

namespace Alvimex.Rogue
{
  public class DamageText : MonoBehaviour
  {
    [SerializeField] private TextMesh textMesh;
    [SerializeField] private TextMesh shadowMesh;

    public void Display(string text, Color color)
    {
      textMesh.text = text;
      shadowMesh.text = text;
      textMesh.color = color;

      var rigid2d = GetComponent<Rigidbody2D>();
      rigid2d.AddForce(new Vector2( 0, 300f));
      Destroy( this.gameObject, 1f );
    }
  }
}
