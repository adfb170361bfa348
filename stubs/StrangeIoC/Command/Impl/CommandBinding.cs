// Stands in for StrangeIoC's CommandBinding: one key and the command types it runs.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;

namespace strange.extensions.command.impl
{
    public class CommandBinding : ICommandBinding
    {
        private readonly List<Type> _commands = new List<Type>();

        public CommandBinding(object key) { this.key = key; }

        public object key { get; }
        public Type[] value => _commands.ToArray();
        public bool isOneOff { get; private set; }
        public bool isSequence { get; private set; }
        public bool isPooled { get; private set; }

        public ICommandBinding To<T>() { return To(typeof(T)); }

        public ICommandBinding To(Type commandType)
        {
            _commands.Add(commandType);
            return this;
        }

        public ICommandBinding Once() { isOneOff = true; return this; }
        public ICommandBinding InParallel() { isSequence = false; return this; }
        public ICommandBinding InSequence() { isSequence = true; return this; }

        /// <summary>Accepted; each run still makes its commands afresh.</summary>
        public ICommandBinding Pooled() { isPooled = true; return this; }
    }
}
