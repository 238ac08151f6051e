using UnityEngine;

public class NorvitiaGameCenterEvents : MonoBehaviour
{                 
}
