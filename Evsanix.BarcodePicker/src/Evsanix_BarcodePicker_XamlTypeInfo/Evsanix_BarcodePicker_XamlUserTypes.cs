/*
 * Describes the library's types and their members to the XAML parser through a provider that holds
 * them all. Each XamlUserType is filled in after construction with the delegate that creates an
 * instance, the one that adds to a dictionary, and the short names of its members. A member lookup
 * then goes back to the provider by the member's long name. Each XamlMember reads and writes
 * values only through the Getter and Setter delegates it was given, and resolves its own type by
 * name through the same provider.
 */
namespace Evsanix.BarcodePicker.Evsanix_BarcodePicker_XamlTypeInfo
{
    /// <summary>
    /// The delegates that type and member descriptions are filled with: create an instance, add a
    /// keyed item, read a member and write it.
    /// </summary>
    internal delegate object Activator();
    internal delegate void AddToDictionary(object instance, object key, object item);
    internal delegate object Getter(object instance);
    internal delegate void Setter(object instance, object value);

    /// <summary>
    /// Describes a type of this library: how to create it, its base type and its members.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks","4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class XamlUserType : XamlSystemBaseType
    {
        XamlTypeInfoProvider _provider;
        global::Windows.UI.Xaml.Markup.IXamlType _baseType;
        bool _isReturnTypeStub;
        bool _isLocalType;
        /// <summary>
        /// Short names of the members registered with AddMemberName; GetMember answers only for
        /// these.
        /// </summary>
        global::System.Collections.Generic.List<string> _memberNames = new global::System.Collections.Generic.List<string>();

        public XamlUserType(XamlTypeInfoProvider provider, string fullName, global::System.Type fullType, global::Windows.UI.Xaml.Markup.IXamlType baseType)
            : base(fullName, fullType)
        {
            _provider = provider;
            _baseType = baseType;
        }

        public override global::Windows.UI.Xaml.Markup.IXamlType BaseType { get { return _baseType; } }
        public override global::Windows.UI.Xaml.Markup.IXamlMember ContentProperty { get { return null; } }
        public override bool IsArray { get { return false; } }
        public override bool IsCollection { get { return false; } }
        /// <summary>
        /// Whether the type can be created, or used as a dictionary, follows from which delegates
        /// were set rather than from a flag.
        /// </summary>
        public override bool IsConstructible { get { return Activator != null; } }
        public override bool IsDictionary { get { return DictionaryAdd != null; } }
        public override bool IsMarkupExtension { get { return false; } }
        public override bool IsBindable { get { return false; } }
        public override bool IsReturnTypeStub { get { return _isReturnTypeStub; } }
        public override bool IsLocalType { get { return _isLocalType; } }
        public override global::Windows.UI.Xaml.Markup.IXamlType ItemType { get { return null; } }
        public override global::Windows.UI.Xaml.Markup.IXamlType KeyType { get { return null; } }

        /// <summary>
        /// A registered short name is joined to the type's full name, so "Size" on a type "A.B"
        /// asks the provider for "A.B.Size"; an unregistered name gives null without asking the
        /// provider.
        /// </summary>
        public override global::Windows.UI.Xaml.Markup.IXamlMember GetMember(string name)
        {
            return _memberNames.Contains(name) ? _provider.GetMemberByLongName(FullName + "." + name) : null;
        }

        public override object ActivateInstance()
        {
            // Works only once Activator has been set, which IsConstructible reports.
            return Activator();
        }

        public override void AddToMap(object instance, object key, object item)
        {
            DictionaryAdd(instance, key, item);
        }

        public override void RunInitializer()
        {
            // Runs the underlying type's static constructor, which the runtime runs at most once.
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(UnderlyingType.TypeHandle);
        }

        public Activator Activator { get; set; }
        public AddToDictionary DictionaryAdd { get; set; }

        public void AddMemberName(string shortName)
        {
            _memberNames.Add(shortName);
        }

        public void SetIsReturnTypeStub()
        {
            _isReturnTypeStub = true;
        }

        public void SetIsLocalType()
        {
            _isLocalType = true;
        }
    }

    /// <summary>
    /// Describes a member of a type of this library, read and written through its getter and setter.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks","4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class XamlMember : global::Windows.UI.Xaml.Markup.IXamlMember
    {
        XamlTypeInfoProvider _provider;
        string _name;
        string _typeName;
        bool _isDependencyProperty;
        bool _isReadOnly;

        public XamlMember(XamlTypeInfoProvider provider, string name, string typeName)
        {
            _provider = provider;
            _name = name;
            _typeName = typeName;
        }

        public string Name { get { return _name; } }
        /// <summary>
        /// Looked up through the provider on every read rather than stored, so it depends on the
        /// provider knowing this type name.
        /// </summary>
        public global::Windows.UI.Xaml.Markup.IXamlType Type { get { return _provider.GetXamlTypeByName(_typeName); } }
        public global::Windows.UI.Xaml.Markup.IXamlType TargetType { get { return null; } }
        public bool IsAttachable { get { return false; } }
        public bool IsDependencyProperty { get { return _isDependencyProperty; } }
        public bool IsReadOnly { get { return _isReadOnly; } }

        public Getter Getter { get; set; }
        public Setter Setter { get; set; }

        public void SetIsDependencyProperty()
        {
            _isDependencyProperty = true;
        }

        public void SetIsReadOnly()
        {
            _isReadOnly = true;
        }

        /// <summary>
        /// Reading and writing go straight to the delegates, which must have been set.
        /// </summary>
        public object GetValue(object instance)
        {
            return Getter(instance);
        }

        public void SetValue(object instance, object value)
        {
            Setter(instance, value);
        }
    }
}
