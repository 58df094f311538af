using UnityEngine;
using Facebook.Unity;
using Firebase.Analytics;
using Firebase;
using UnityEngine.Serialization;
/// <summary>
/// Empty placeholder behaviour that does nothing at runtime.
/// </summary>
public class BounceBall : MonoBehaviour
{
   

    // Start is called before the first frame update
    void Start()
    {
  
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


 
}
