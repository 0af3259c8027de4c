using UnityEngine;

/// <summary>
/// オープニング。
/// </summary>
public class Opening : MonoBehaviour
{
  /// <summary>
  /// Start and Update are empty, so this component does nothing each frame.
  /// </summary>
  private void Start()
  {
  }

  private void Update()
  {
  }
}
