// Stand-in for the Behavior Designer runtime (shared variables): only what src/ calls.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    /// <summary>A value tasks can share: two tasks holding the same instance see each other's writes.</summary>
    public abstract class SharedVariable { }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }
    }

    public class SharedGameObject : SharedVariable<GameObject>
    {
        public static implicit operator SharedGameObject(GameObject value) { return new SharedGameObject { Value = value }; }
    }

    public class SharedGameObjectList : SharedVariable<List<GameObject>> { }

    public class SharedObject : SharedVariable<Object> { }

    public class SharedString : SharedVariable<string> { }

    public class SharedFloat : SharedVariable<float>
    {
        public static implicit operator SharedFloat(float value) { return new SharedFloat { Value = value }; }
    }

    public class SharedInt : SharedVariable<int>
    {
        public static implicit operator SharedInt(int value) { return new SharedInt { Value = value }; }
    }

    public class SharedBool : SharedVariable<bool>
    {
        public static implicit operator SharedBool(bool value) { return new SharedBool { Value = value }; }
    }
}
