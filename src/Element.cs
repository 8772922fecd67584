using System;

using DataTypes;

namespace Navigator
{
    /// <summary>
    /// Base lifecycle whose methods only record the new state; overriding types call the base
    /// method to keep ElementState in step.
    /// </summary>
    public abstract class Element : Interfaces.IElement, IDisposable
    {
        private COMPONENTSTATE m_ElementState;
        /// <summary>
        /// Read-only from outside; only Initialize, Start and Stop change it, and Dispose leaves it
        /// as it is.
        /// </summary>
        public COMPONENTSTATE ElementState
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_ElementState;
            }
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Initialize()
        {
            this.m_ElementState = COMPONENTSTATE.INITIALIZED;
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Start()
        {
            this.m_ElementState = COMPONENTSTATE.STARTED;
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Stop()
        {
            this.m_ElementState = COMPONENTSTATE.STOPPED;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected Element()
        {
        }
    }
}
