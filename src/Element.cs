/*
 * Records a lifecycle state set by Initialize, Start and Stop; overriding classes call these base
 * methods to record each step, and Dispose releases nothing here.
 */
using System;

using DataTypes;

namespace Navigator
{
    public abstract class Element : Interfaces.IElement, IDisposable
    {
        /// <summary>
        /// Until Initialize runs, it holds the enum's default value.
        /// </summary>
        private COMPONENTSTATE m_ElementState;
        public COMPONENTSTATE ElementState
        {
            get
            {
                return m_ElementState;
            }
        }
        
        public virtual void Initialize()
        {
            this.m_ElementState = COMPONENTSTATE.INITIALIZED;
        }
        
        public virtual void Start()
        {
            this.m_ElementState = COMPONENTSTATE.STARTED;
        }
        
        public virtual void Stop()
        {
            this.m_ElementState = COMPONENTSTATE.STOPPED;
        }

        public virtual void Dispose()
        {
        }

        protected Element()
        {
        }
    }
}
