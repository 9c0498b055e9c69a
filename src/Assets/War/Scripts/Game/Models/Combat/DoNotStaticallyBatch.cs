using UnityEngine;

public class DoNotStaticallyBatch : MonoBehaviour
{
}
