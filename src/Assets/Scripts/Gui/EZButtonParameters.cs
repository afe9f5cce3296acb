using UnityEngine;

[AddComponentMenu("EZ GUI/Maya/Button Parameters")]
public class EZButtonParameters : MonoBehaviour 
{

    public string gameObjectName;      // optional, but is faster if specified ( and it doesn't change )
    public string methodToInvoke;
    
    // one or more of these will be set and passed to the receiving method depending on the ParameterType value set
    public string paramString;
    public int paramInt;
    public float paramFloat;
    public GameObject paramGameObject;
    public Object paramObject;
    
    // when the methodToInvoke described above is called it can take no parameters, with closed brackets () or it can take one parameter
    // ParameterType indicates the type of the parameter the method will take. (Of the choices listed, currently String, Integer, Float, GameObect or Object)
    public enum ParameterType { _None, _string, _int, _float, _gameObject, _object };
    public ParameterType parameterType;
    
    public GameObject Target;
      
    // send the parameters to the desired function ( declared above )
    private void SendParameters() {
        
         object obj = null;
         
         // _None leaves obj null, and so does _string or _gameObject with an empty field, so the
         // message then goes out with no argument.
         switch ( parameterType ) {
             case ParameterType._int:  obj = paramInt; break;
             case ParameterType._float:  obj = paramFloat; break;
             case ParameterType._string:  obj = paramString; break;
             case ParameterType._gameObject:    obj = paramGameObject; break;
             case ParameterType._object:     obj = paramObject; break;
         }
         
         // The found object is cached in Target, so the name lookup runs only until it succeeds,
         // and a later name change is ignored.
         if ( Target == null ) Target = GameObject.Find( gameObjectName );
         
         if ( Target != null ) {
             // DontRequireReceiver means a target without the method is skipped silently instead
             // of raising an error.
             if ( obj != null  )  Target.SendMessage( methodToInvoke, obj, SendMessageOptions.DontRequireReceiver  );      // if it has a parameter
             else Target.SendMessage( methodToInvoke, SendMessageOptions.DontRequireReceiver );          // no parameter
         } else {
             Debug.LogWarning( "SendParameters called with no target to receive the message." );
         }  
     }
}
