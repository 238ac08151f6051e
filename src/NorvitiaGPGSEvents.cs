using UnityEngine;

public class NorvitiaGPGSEvents : MonoBehaviour
{                 
}
