// Stand-in for the MvvmCross binding engine: binding descriptions ("Target Source, Converter=X,
// ConverterParameter=Y, CommandParameter=Z, Mode=TwoWay; ..."), source paths observed through
// INotifyPropertyChanged, target bindings and their registry, binding contexts and fluent sets.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }

    public class MvxBindingDescription
    {
        public string TargetName { get; set; }
        public string SourcePath { get; set; }
        public string Converter { get; set; }
        public string ConverterParameter { get; set; }
        public string CommandParameter { get; set; }
        public MvxBindingMode Mode { get; set; }

        /// <summary>
        /// Parses "Target Source, Key=Value, ..." parts separated by ';'. Quoted values keep their
        /// commas and semicolons.
        /// </summary>
        public static IEnumerable<MvxBindingDescription> Parse(string text)
        {
            foreach (var part in Split(text, ';').Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                var pieces = Split(part, ',').Select(p => p.Trim()).ToList();
                var head = pieces[0].Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
                var description = new MvxBindingDescription { TargetName = head[0], SourcePath = head.Length > 1 ? head[1] : "" };
                foreach (var option in pieces.Skip(1))
                {
                    var pair = option.Split('=', 2);
                    var value = pair.Length > 1 ? pair[1].Trim().Trim('\'', '"') : "";
                    // Only these four keys are read, and any other key, such as FallbackValue, is
                    // dropped without error; MvvmCross's parser also accepts FallbackValue and
                    // reads ConverterParameter as a typed literal, while here every value stays a
                    // string.
                    switch (pair[0].Trim())
                    {
                        case "Converter": description.Converter = value; break;
                        case "ConverterParameter": description.ConverterParameter = value; break;
                        case "CommandParameter": description.CommandParameter = value; break;
                        case "Mode": description.Mode = Enum.Parse<MvxBindingMode>(value); break;
                    }
                }
                yield return description;
            }
        }

        private static IEnumerable<string> Split(string text, char separator)
        {
            var start = 0;
            var quote = '\0';
            for (var i = 0; i < text.Length; i++)
            {
                if (quote != '\0')
                {
                    if (text[i] == quote)
                        quote = '\0';
                }
                else if (text[i] == '\'' || text[i] == '"')
                    quote = text[i];
                else if (text[i] == separator)
                {
                    yield return text[start..i];
                    start = i + 1;
                }
            }
            yield return text[start..];
        }
    }

    /// <summary>
    /// Reads and writes a dotted property path ("." or "" is the source itself), and raises Changed
    /// when any object along the path announces a change of the next property.
    /// </summary>
    public class MvxSourcePath : IDisposable
    {
        private readonly string[] _names;
        private readonly List<INotifyPropertyChanged> _observed = new List<INotifyPropertyChanged>();
        private object _source;

        public MvxSourcePath(string path) =>
            _names = string.IsNullOrEmpty(path) || path == "." ? new string[0] : path.Split('.');

        public event Action Changed;

        public object Source
        {
            get => _source;
            set
            {
                _source = value;
                Observe();
            }
        }

        public object GetValue()
        {
            var current = _source;
            foreach (var name in _names)
            {
                if (current == null)
                    return null;
                current = MvxReflection.FindProperty(current.GetType(), name)?.GetValue(current);
            }
            return current;
        }

        public void SetValue(object value)
        {
            if (_names.Length == 0)
                return;
            var owner = _source;
            foreach (var name in _names.Take(_names.Length - 1))
                owner = owner == null ? null : MvxReflection.FindProperty(owner.GetType(), name)?.GetValue(owner);
            var property = owner == null ? null : MvxReflection.FindProperty(owner.GetType(), _names[^1]);
            if (property?.CanWrite == true)
                property.SetValue(owner, MvxReflection.ConvertTo(value, property.PropertyType));
        }

        private void Observe()
        {
            Unobserve();
            var current = _source;
            for (var i = 0; i < _names.Length && current != null; i++)
            {
                if (current is INotifyPropertyChanged notifying)
                {
                    notifying.PropertyChanged += OnPropertyChanged;
                    _observed.Add(notifying);
                }
                current = MvxReflection.FindProperty(current.GetType(), _names[i])?.GetValue(current);
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var index = _observed.IndexOf((INotifyPropertyChanged)sender);
            if (index < 0 || !string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != _names[index])
                return;
            Observe();
            Changed?.Invoke();
        }

        private void Unobserve()
        {
            foreach (var notifying in _observed)
                notifying.PropertyChanged -= OnPropertyChanged;
            _observed.Clear();
        }

        public void Dispose() => Unobserve();
    }

    public static class MvxReflection
    {
        /// <summary>
        /// The most derived property of that name, so a property hidden with 'new' is not ambiguous.
        /// </summary>
        public static PropertyInfo FindProperty(Type type, string name)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var property = current.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                    return property;
            }
            return null;
        }

        public static object ConvertTo(object value, Type type)
        {
            if (value == null)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying == typeof(string))
                return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            if (underlying.IsEnum)
                return value is string text ? Enum.Parse(underlying, text) : Enum.ToObject(underlying, value);
            return System.Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// One binding between a source path and a target binding, with its converter.
    /// </summary>
    public class MvxFullBinding : IDisposable
    {
        private readonly MvxBindingDescription _description;
        private readonly IMvxTargetBinding _target;
        private readonly MvxSourcePath _source;
        private readonly IMvxValueConverter _converter;
        private readonly MvxBindingMode _mode;
        private bool _updatingTarget;
        private bool _updatingSource;

        public MvxFullBinding(MvxBindingDescription description, IMvxTargetBinding target, object source)
        {
            _description = description;
            _target = target;
            _converter = description.Converter == null ? null
                : Mvx.IoCProvider.Resolve<IMvxValueConverterRegistry>().Find(description.Converter)
                  ?? throw new InvalidOperationException($"No value converter named {description.Converter}");
            _mode = description.Mode == MvxBindingMode.Default ? target.DefaultMode : description.Mode;
            _source = new MvxSourcePath(description.SourcePath);
            _source.Changed += UpdateTarget;
            if (_mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.OneWayToSource)
            {
                _target.ValueChanged += OnTargetValueChanged;
                _target.SubscribeToEvents();
            }
            SetSource(source);
        }

        public void SetSource(object source)
        {
            _source.Source = source;
            if (_mode != MvxBindingMode.OneWayToSource)
                UpdateTarget();
        }

        private void UpdateTarget()
        {
            // OneTime acts like OneWay here: the target follows every later source change, whereas
            // in MvvmCross a OneTime binding sets the target when its source is set and not on
            // later property changes.
            if (_mode == MvxBindingMode.OneWayToSource || _updatingSource)
                return;
            var value = _source.GetValue();
            if (_converter != null)
                value = _converter.Convert(value, _target.TargetType, _description.ConverterParameter, CultureInfo.CurrentCulture);
            if (_description.CommandParameter != null && value is ICommand command)
                value = new MvxParameterCommand(command, _description.CommandParameter);
            MvxMainThread.Run(() =>
            {
                _updatingTarget = true;
                try
                {
                    _target.SetValue(value);
                }
                finally
                {
                    _updatingTarget = false;
                }
            });
        }

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs e)
        {
            if (_updatingTarget)
                return;
            var value = e.Value;
            if (_converter != null)
                value = _converter.ConvertBack(value, typeof(object), _description.ConverterParameter, CultureInfo.CurrentCulture);
            _updatingSource = true;
            try
            {
                _source.SetValue(value);
            }
            finally
            {
                _updatingSource = false;
            }
        }

        public void Dispose()
        {
            _source.Dispose();
            _target.ValueChanged -= OnTargetValueChanged;
            _target.Dispose();
        }

        private class MvxParameterCommand : ICommand
        {
            private readonly ICommand _command;
            private readonly object _parameter;

            public MvxParameterCommand(ICommand command, object parameter)
            {
                _command = command;
                _parameter = parameter;
            }

            public event EventHandler CanExecuteChanged
            {
                add => _command.CanExecuteChanged += value;
                remove => _command.CanExecuteChanged -= value;
            }

            public bool CanExecute(object parameter) => _command.CanExecute(_parameter);
            public void Execute(object parameter) => _command.Execute(_parameter);
        }
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value) => Value = value;
        public object Value { get; }
    }

    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        void SubscribeToEvents();
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target) => Target = target;

        protected object Target { get; }
        public abstract Type TargetType { get; }
        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        public abstract void SetValue(object value);
        public virtual void SubscribeToEvents() { }

        protected void FireValueChanged(object newValue) => ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));

        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool isDisposing) { }
    }

    public abstract class MvxTargetBinding<TTarget, TValue> : MvxTargetBinding where TTarget : class
    {
        protected MvxTargetBinding(TTarget target) : base(target) { }

        protected new TTarget Target => (TTarget)base.Target;
        public override Type TargetType => typeof(TValue);

        public override void SetValue(object value) => SetValue((TValue)MvxReflection.ConvertTo(value, typeof(TValue)));
        protected abstract void SetValue(TValue value);

        protected virtual void FireValueChanged(TValue newValue) => base.FireValueChanged(newValue);
    }

    /// <summary>
    /// Sets a property by reflection.
    /// </summary>
    public class MvxPropertyInfoTargetBinding : MvxTargetBinding
    {
        private readonly PropertyInfo _property;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo property) : base(target) => _property = property;

        public override Type TargetType => _property.PropertyType;

        public override void SetValue(object value) => _property.SetValue(Target, MvxReflection.ConvertTo(value, _property.PropertyType));
    }

    /// <summary>
    /// Runs the bound command when the target's event (an EventHandler, such as Click) fires.
    /// </summary>
    public class MvxEventCommandTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo _event;
        private readonly EventHandler _handler;
        private ICommand _command;

        public MvxEventCommandTargetBinding(object target, EventInfo targetEvent) : base(target)
        {
            _event = targetEvent;
            _handler = (sender, e) =>
            {
                if (_command?.CanExecute(null) == true)
                    _command.Execute(null);
            };
            _event.AddEventHandler(target, _handler);
        }

        public override Type TargetType => typeof(ICommand);

        public override void SetValue(object value) => _command = value as ICommand;

        protected override void Dispose(bool isDisposing) => _event.RemoveEventHandler(Target, _handler);
    }
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTypeAndNamePair
    {
        public MvxTypeAndNamePair(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; }
        public string Name { get; }
    }

    public interface IMvxPluginTargetBindingFactory
    {
        IEnumerable<MvxTypeAndNamePair> SupportedTypes { get; }
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterFactory(IMvxPluginTargetBindingFactory factory);
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory where TTarget : class
    {
        private readonly string _targetName;
        private readonly Func<TTarget, IMvxTargetBinding> _creator;

        public MvxCustomBindingFactory(string targetName, Func<TTarget, IMvxTargetBinding> creator)
        {
            _targetName = targetName;
            _creator = creator;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(typeof(TTarget), _targetName) };

        public IMvxTargetBinding CreateBinding(object target, string targetName) => _creator((TTarget)target);
    }

    public class MvxSimplePropertyInfoTargetBindingFactory : IMvxPluginTargetBindingFactory
    {
        private readonly Type _bindingType;
        private readonly Type _targetType;
        private readonly string _targetName;

        public MvxSimplePropertyInfoTargetBindingFactory(Type bindingType, Type targetType, string targetName)
        {
            _bindingType = bindingType;
            _targetType = targetType;
            _targetName = targetName;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(_targetType, _targetName) };

        public IMvxTargetBinding CreateBinding(object target, string targetName) =>
            (IMvxTargetBinding)Activator.CreateInstance(_bindingType, target, MvxReflection.FindProperty(target.GetType(), targetName));
    }

    /// <summary>
    /// Looks for a factory from the target's own type up to its base types; without one, an event
    /// of that name runs a command and a property of that name is set by reflection.
    /// </summary>
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), IMvxPluginTargetBindingFactory> _factories = new Dictionary<(Type, string), IMvxPluginTargetBindingFactory>();

        public void RegisterFactory(IMvxPluginTargetBindingFactory factory)
        {
            foreach (var pair in factory.SupportedTypes)
                _factories[(pair.Type, pair.Name)] = factory;
        }

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                if (_factories.TryGetValue((type, targetName), out var factory))
                    return factory.CreateBinding(target, targetName);

            var targetEvent = target.GetType().GetEvent(targetName);
            if (targetEvent != null)
                return new MvxEventCommandTargetBinding(target, targetEvent);
            // An unknown target name throws here, whereas MvvmCross's registry reports that it
            // cannot create the target binding; the binding then logs a warning and uses a target
            // binding that does nothing.
            var property = MvxReflection.FindProperty(target.GetType(), targetName)
                ?? throw new InvalidOperationException($"{target.GetType().Name} has no binding target {targetName}");
            return new MvxPropertyInfoTargetBinding(target, property);
        }
    }

    public static class MvxTargetBindingFactoryRegistryExtensions
    {
        public static void RegisterPropertyInfoBindingFactory(this IMvxTargetBindingFactoryRegistry registry, Type bindingType, Type targetType, string targetName) =>
            registry.RegisterFactory(new MvxSimplePropertyInfoTargetBindingFactory(bindingType, targetType, targetName));

        public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TView, IMvxTargetBinding> creator)
            where TView : class =>
            registry.RegisterFactory(new MvxCustomBindingFactory<TView>(customName, creator));
    }
}

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        void Bind(object target, MvxBindingDescription description);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>
    /// Keeps the bindings made for one view; a new data context is handed to all of them.
    /// </summary>
    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<MvxFullBinding> _bindings = new List<MvxFullBinding>();
        private object _dataContext;

        public MvxBindingContext(object dataContext = null) => _dataContext = dataContext;

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                foreach (var binding in _bindings.ToList())
                    binding.SetSource(value);
            }
        }

        public void Bind(object target, MvxBindingDescription description)
        {
            var targetBinding = Mvx.IoCProvider.Resolve<IMvxTargetBindingFactoryRegistry>().CreateBinding(target, description.TargetName);
            _bindings.Add(new MvxFullBinding(description, targetBinding, _dataContext));
        }

        public void ClearAllBindings()
        {
            foreach (var binding in _bindings)
                binding.Dispose();
            _bindings.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : class, IMvxBindingContextOwner =>
            new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
    }

    public class MvxFluentBindingDescriptionSet<TOwner, TSource> where TOwner : class, IMvxBindingContextOwner
    {
        private readonly TOwner _owner;
        private readonly List<(object Target, MvxBindingDescription Description)> _descriptions = new List<(object, MvxBindingDescription)>();

        public MvxFluentBindingDescriptionSet(TOwner owner) => _owner = owner;

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
        {
            // A description left without For keeps a null target name in this stub, while
            // MvvmCross falls back to the target type's default binding name, such as Text for a
            // TextView.
            var description = new MvxBindingDescription();
            _descriptions.Add((target, description));
            return new MvxFluentBindingDescription<TTarget, TSource>(description);
        }

        public void Apply()
        {
            foreach (var (target, description) in _descriptions)
                _owner.BindingContext.Bind(target, description);
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        private readonly MvxBindingDescription _description;

        public MvxFluentBindingDescription(MvxBindingDescription description) => _description = description;

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            _description.TargetName = PathOf(targetProperty.Body);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            _description.SourcePath = PathOf(sourceProperty.Body);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
        {
            _description.Mode = mode;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);

        private static string PathOf(Expression expression)
        {
            var names = new List<string>();
            for (var current = expression is UnaryExpression unary ? unary.Operand : expression; current is MemberExpression member; current = member.Expression)
                names.Insert(0, member.Member.Name);
            return string.Join(".", names);
        }
    }
}
