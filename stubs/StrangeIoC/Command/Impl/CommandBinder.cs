// Stands in for StrangeIoC's (Event)CommandBinder: told of each event the context dispatcher dispatches, it
// makes the bound commands through the injection binder (the event bound as IEvent meanwhile) and runs them,
// all at once or, InSequence, each after the one before is released; Once() unbinds after the run.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.api;

namespace strange.extensions.command.impl
{
    public class CommandBinder : ICommandBinder, ITriggerable
    {
        private readonly Dictionary<object, CommandBinding> _bindings = new Dictionary<object, CommandBinding>();
        private readonly List<ICommand> _activeCommands = new List<ICommand>();
        private readonly Dictionary<ICommand, CommandBinding> _activeSequences = new Dictionary<ICommand, CommandBinding>();

        [Inject]
        public IInjectionBinder injectionBinder { get; set; }

        public ICommandBinding Bind(object key)
        {
            if (!_bindings.TryGetValue(key, out var binding))
            {
                binding = new CommandBinding(key);
                _bindings[key] = binding;
            }
            return binding;
        }

        public ICommandBinding Bind<T>() { return Bind(typeof(T)); }

        public ICommandBinding GetBinding(object key)
        {
            return key != null && _bindings.TryGetValue(key, out var binding) ? binding : null;
        }

        public void Unbind(object key) { if (key != null) _bindings.Remove(key); }

        public bool Trigger(object key, object data)
        {
            ReactTo(key, data);
            return true;
        }

        public void ReactTo(object key) { ReactTo(key, null); }

        public void ReactTo(object key, object data)
        {
            var binding = GetBinding(key) as CommandBinding;
            if (binding == null) return;
            var commands = binding.value;
            if (binding.isSequence)
            {
                Next(binding, commands, data, 0);
                return;
            }
            for (int i = 0; i <= commands.Length; i++) Next(binding, commands, data, i);
        }

        private void Next(CommandBinding binding, Type[] commands, object data, int depth)
        {
            if (depth >= commands.Length)
            {
                if (binding.isOneOff && GetBinding(binding.key) == binding) Unbind(binding.key);
                return;
            }
            var command = CreateCommand(commands[depth], binding.key, data);
            command.sequenceId = depth;
            if (binding.isSequence) _activeSequences[command] = binding;
            else _activeCommands.Add(command);
            command.Execute();
            ReleaseCommand(command);
        }

        /// <summary>
        /// Each call makes a new command through the injection binder, even when the binding was
        /// marked Pooled. StrangeIoC's own command binder keeps pooled commands and reuses them
        /// across dispatches.
        /// </summary>
        private ICommand CreateCommand(Type commandType, object key, object data)
        {
            var evt = data as IEvent ?? new TmEvent(key, null, data);
            injectionBinder.Bind<ICommand>().To(commandType);
            injectionBinder.Bind<IEvent>().ToValue(evt).ToInject(false);
            try
            {
                var command = injectionBinder.GetInstance<ICommand>();
                command.data = data;
                return command;
            }
            finally
            {
                injectionBinder.Unbind<ICommand>();
                injectionBinder.Unbind<IEvent>();
            }
        }

        public void ReleaseCommand(ICommand command)
        {
            if (command.retain) return;
            if (_activeCommands.Remove(command)) return;
            if (!_activeSequences.TryGetValue(command, out var binding)) return;
            _activeSequences.Remove(command);
            if (command.cancelled) return;
            Next(binding, binding.value, command.data, command.sequenceId + 1);
        }

        /// <summary>Stops a running sequence (by one of its commands, or by its key).</summary>
        public void Stop(object key)
        {
            if (key is ICommand command)
            {
                _activeCommands.Remove(command);
                _activeSequences.Remove(command);
                return;
            }
            foreach (var pair in new List<KeyValuePair<ICommand, CommandBinding>>(_activeSequences))
                if (Equals(pair.Value.key, key)) _activeSequences.Remove(pair.Key);
        }
    }
}
