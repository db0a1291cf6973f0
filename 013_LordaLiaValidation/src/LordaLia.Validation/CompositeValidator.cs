/*
 * Builds a tree of member validators per type from validator attributes found by reflection, then
 * runs it over an object graph. _GatherMemberValidators walks a type and every member type
 * reachable from it, recording attribute validators and whether anything reachable is validated; a
 * stack-based pass gives every type in a reference cycle the same answer. TryCreate turns that
 * record into a cached CompositeValidator and adds a nested composite for each public member whose
 * type is itself validated. Here the static state is touched only under a lock on
 * _ReadyValidators. Pass walks the tree, stops on object cycles with a per-thread set and collects
 * failures into the ValidationResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;

namespace LordaLia.Validation
{
    [DataContract]
    public class CompositeValidator : IValidator
    {
        /// <summary>
        /// Per-type record kept in _ReadyValidators across both phases. Its list first receives the
        /// attribute validators; TryCreate then appends nested composites and hands the same list
        /// to the instance.
        /// </summary>
        protected class CompositeValidatorData
        {
            /// <summary>
            /// True when the type, or any type reachable through its members, has at least one
            /// validator attribute; TryCreate returns null when this is false.
            /// </summary>
            public bool not_empty;
            public int open_depth = -1; // place in _OpenGathers while the gathering is not final
            /// <summary>
            /// The single CompositeValidator for the type, set once by TryCreate and returned on
            /// every later call.
            /// </summary>
            public CompositeValidator instance;
            public List<MemberValidator> gathered_member_validators = new List<MemberValidator>();
        }//CompositeValidatorData

        /// <summary>
        /// Cache keyed by type, filled by _GatherMemberValidators and read by TryCreate; it is also
        /// the lock object for the static state.
        /// </summary>
        protected static Dictionary<Type, CompositeValidatorData> _ReadyValidators = new Dictionary<Type, CompositeValidatorData>();
        /// <summary>
        /// Stack of types whose gathering has started but whose not_empty is not final, because a
        /// type deeper in the walk referred back to them.
        /// </summary>
        private static List<CompositeValidatorData> _OpenGathers = new List<CompositeValidatorData>();
        /// <summary>
        /// Lowest stack index reached by a back reference in the current walk. A type whose own
        /// index equals this value when its members are done is the head of a cycle and settles the
        /// whole group.
        /// </summary>
        private static int _OpenLow;

        #region Properties
        private List<MemberValidator> _member_validators;
        [DataMember]
        public List<MemberValidator> MemberValidators
        {
            get { return _member_validators; }
            set { _member_validators = value; }
        }

        [DataMember]
        public List<KeyValuePair<string, ValidationMessage>> OverriddenValidationMessages
        {
            get { return _member_validation_messages; }
            set { _member_validation_messages = value; }
        }

        /// <summary>
        /// Member path to message pairs taken from the class's MemberValidationMessageAttribute;
        /// Pass copies them into each result's overrides.
        /// </summary>
        private List<KeyValuePair<string, ValidationMessage>> _member_validation_messages = new List<KeyValuePair<string, ValidationMessage>>();
        #endregion //Properties

        #region Constructors
        protected CompositeValidator()
        {
        }
        #endregion //Constructors
        #region Operations
        /// <summary>
        /// Returns whether class_type, or anything reachable through the selected member kinds,
        /// carries a validator attribute. It fills the cache as it goes and recurses into each
        /// member's type.
        /// </summary>
        protected static bool _GatherMemberValidators(Type class_type, MemberTypes member_types)
        {
            lock (_ReadyValidators)
            {
                if (_ReadyValidators.ContainsKey(class_type))
                {
                    // The type is cached but still open, so this is a back reference into the
                    // current cycle. _OpenLow drops to that type's index and its provisional
                    // not_empty is returned; the value is settled when the cycle head closes.
                    if (_ReadyValidators[class_type].open_depth >= 0)
                        _OpenLow = Math.Min(_OpenLow, _ReadyValidators[class_type].open_depth);
                    return _ReadyValidators[class_type].not_empty;
                }
                CompositeValidatorData new_gather = new CompositeValidatorData();
                // Registered before the members are walked, so a recursive call on the same type
                // finds it cached and stops instead of recursing forever.
                _ReadyValidators[class_type] = new_gather;


                // Primitive types are cached as having no validators and are never pushed on the
                // stack, so their open_depth stays at -1.
                if (class_type.IsPrimitive)
                    return false;
                // The caller's low mark is saved first. This type then becomes the newest open
                // entry, and its index serves as both its open_depth and the current _OpenLow.
                int outer_low = _OpenLow;
                _OpenLow = new_gather.open_depth = _OpenGathers.Count;
                _OpenGathers.Add(new_gather);
                if ((member_types & MemberTypes.Property) != 0)
                {
                    // Members are read with public, non-public, instance and static binding, so
                    // private members with validator attributes count too.
                    foreach (PropertyInfo pi in class_type.GetProperties(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        IValueAccessor pa = new PropertyAccessor(pi);
                        foreach (Attribute a in System.Attribute.GetCustomAttributes(pi))
                        {
                            if (a is IValidatorAttribute)
                            {
                                IValidatorAttribute va = a as IValidatorAttribute;
                                new_gather.gathered_member_validators.Add(new MemberValidator(pa, va.ValidationMessage, va.Validator));
                                new_gather.not_empty = true;
                            }
                        }
                        // A member whose type has validators anywhere below it makes this type
                        // non-empty, even without attributes of its own.
                        new_gather.not_empty |= _GatherMemberValidators(pi.PropertyType, member_types);
                    }
                }//foreach properties
                if ((member_types & MemberTypes.Field) != 0)
                {
                    foreach (FieldInfo fi in class_type.GetFields(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        IValueAccessor fa = new FieldAccessor(fi);
                        foreach (Attribute a in System.Attribute.GetCustomAttributes(fi))
                        {
                            if (a is IValidatorAttribute)
                            {
                                IValidatorAttribute va = a as IValidatorAttribute;
                                new_gather.gathered_member_validators.Add(new MemberValidator(fa, va.ValidationMessage, va.Validator));
                                new_gather.not_empty = true;
                            }
                        }
                        new_gather.not_empty |= _GatherMemberValidators(fi.FieldType, member_types);
                    }
                }//foreach fields
                if ((member_types & MemberTypes.Method) != 0)
                {
                    foreach (MethodInfo mi in class_type.GetMethods(BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        IValueAccessor ma = new MethodAccessor(mi);
                        foreach (Attribute a in System.Attribute.GetCustomAttributes(mi))
                        {
                            if (a is IValidatorAttribute)
                            {
                                IValidatorAttribute va = a as IValidatorAttribute;
                                new_gather.gathered_member_validators.Add(new MemberValidator(ma, va.ValidationMessage, va.Validator));
                                new_gather.not_empty = true;
                            }
                        }
                        new_gather.not_empty |= _GatherMemberValidators(mi.ReturnType, member_types);
                    }
                }//foreach methods

                // the types that refer back to this one while it was gathered get its result
                if (_OpenLow == new_gather.open_depth)
                {
                    // Example with A holding a B and B holding an A: A opens at index 0 and B at
                    // 1. B's lookup of A lowers _OpenLow to 0, so B stays open. When A finishes,
                    // _OpenLow equals 0, A and B are popped together, and both get A's not_empty,
                    // which already includes B's result.
                    List<CompositeValidatorData> closed_gathers = _OpenGathers.GetRange(new_gather.open_depth, _OpenGathers.Count - new_gather.open_depth);
                    _OpenGathers.RemoveRange(new_gather.open_depth, closed_gathers.Count);
                    foreach (CompositeValidatorData closed_gather in closed_gathers)
                    {
                        closed_gather.not_empty = new_gather.not_empty;
                        closed_gather.open_depth = -1;
                    }
                }
                // Passes the lower of the caller's mark and any back reference seen here up to the
                // caller, so a cycle reaching above this type keeps the caller open too.
                _OpenLow = Math.Min(outer_low, _OpenLow);
                return new_gather.not_empty;
            }
        }//_GatherMemberValidators
        /// <summary>
        /// Returns the cached CompositeValidator for class_type, or null when nothing reachable
        /// from it is validated. The recursive calls below re-enter the lock, which Monitor allows
        /// on the same thread.
        /// </summary>
        public static CompositeValidator TryCreate(Type class_type, MemberTypes member_types)
        {
            lock (_ReadyValidators)
            {
                if (!_GatherMemberValidators(class_type, member_types))
                    return null;
                CompositeValidatorData new_gather = _ReadyValidators[class_type];
                // A type reached again while its own instance is still being built gets that
                // partly filled instance. Cyclic types therefore yield a validator graph with
                // cycles, which CycleRefFinder can locate.
                if (new_gather.instance != null)
                    return new_gather.instance;
                // The instance is stored before its members are added; this is what lets the
                // recursive TryCreate calls find it.
                new_gather.instance = new CompositeValidator();
                // Inherited class attributes are included because the inherit argument is true.
                foreach (MemberValidationMessageAttribute mvma_attr in class_type.GetCustomAttributes(typeof(MemberValidationMessageAttribute), true))
                {
                    new_gather.instance._member_validation_messages.Add(mvma_attr.MemberPathValidationMessage);
                }

                if ((member_types & MemberTypes.Field) != 0)
                {
                    // Unlike the gathering pass, this uses the parameterless reflection calls, so
                    // only public members get nested composites.
                    foreach (FieldInfo fi in class_type.GetFields())
                    {
                        IValueAccessor fa = new FieldAccessor(fi);
                        CompositeValidator inner_validator = CompositeValidator.TryCreate(fi.FieldType, member_types);
                        if (inner_validator != null)
                            new_gather.gathered_member_validators.Add(new MemberValidator(fa, new ValidationMessage(), inner_validator));
                    }
                }
                if ((member_types & MemberTypes.Property) != 0)
                {
                    foreach (PropertyInfo pi in class_type.GetProperties())
                    {
                        IValueAccessor pa = new PropertyAccessor(pi);
                        CompositeValidator inner_validator = CompositeValidator.TryCreate(pi.PropertyType, member_types);
                        if (inner_validator != null)
                            new_gather.gathered_member_validators.Add(new MemberValidator(pa, new ValidationMessage(), inner_validator));
                    }
                }

                if ((member_types & MemberTypes.Method) != 0)
                {
                    foreach (MethodInfo mi in class_type.GetMethods())
                    {
                        // Property getters show up again as get_ methods. When the property
                        // already produced a validator with that member path, the getter is
                        // skipped, so get_Address adds no second entry for Address.
                        if (mi.Name.StartsWith("get_"))
                        {
                            string getter_name = mi.Name.Substring(4);
                            if (new_gather.gathered_member_validators.Exists(x => getter_name == x.MemberPath))
                                continue;
                        }
                        IValueAccessor ma = new MethodAccessor(mi);
                        CompositeValidator inner_validator = CompositeValidator.TryCreate(mi.ReturnType, member_types);
                        if (inner_validator != null)
                            new_gather.gathered_member_validators.Add(new MemberValidator(ma, new ValidationMessage(), inner_validator));
                    }
                }
                // The instance and the cache record share one list of member validators.
                new_gather.instance._member_validators = new_gather.gathered_member_validators;
                return new_gather.instance;
            }
        }//TryCreate
        #endregion //Operations

        #region IValidator Members
        [DataMember]
        public string Name
        {
            get { return this.GetType().Name; }
            set { /* this is read-only property */ }
        }

        /// <summary>
        /// Always false, so the XOR in Pass leaves composite results unchanged.
        /// </summary>
        public bool Negated
        {
            get { return false; }
        }

        /// <summary>
        /// Top-level entry, where a null root is accepted.
        /// </summary>
        public bool Pass(object composite_object, ref ValidationResult validation_result)
        {
            return Pass(composite_object, true, ref validation_result);
        }//Pass

        /// <summary>
        /// Holds, per instance and per thread, the objects this validator is currently inside. An
        /// object reached again through a reference cycle passes at once instead of recursing
        /// without end.
        /// </summary>
        ThreadLocal<HashSet<object>> validated_objects = new ThreadLocal<HashSet<object>>(() => new HashSet<object>());

        public bool Pass(object composite_object, bool value_can_be_null, ref ValidationResult validation_result)
        {
            // A null object passes when allowed. Otherwise an error child result is added and the
            // method returns false.
            if (composite_object == null)
            {
                if (!value_can_be_null)
                {
                    ValidationResult new_child_validation_result = validation_result.Clone();
                    new_child_validation_result.ValidationMessage = new ValidationMessage(System.Diagnostics.TraceEventType.Error, "Root object can't be null.");
                    validation_result.AllResults.Add(new_child_validation_result);
                }
                return value_can_be_null ^ Negated;
            }
            if (validated_objects.Value.Contains(composite_object))
                return true;

            validated_objects.Value.Add(composite_object);

            bool overall_success = true;
            // Class-level messages replace any existing override with the same member path before
            // the members run.
            foreach (KeyValuePair<string, ValidationMessage> kvp in _member_validation_messages)
            {
                if (!validation_result.ValidationMessageOverrides.ContainsKey(kvp.Key))
                    validation_result.ValidationMessageOverrides.Add(kvp.Key, kvp.Value);
                else
                    validation_result.ValidationMessageOverrides[kvp.Key] = kvp.Value;
            }
            foreach (MemberValidator mv in _member_validators)
            {
                // Each member validator writes its path and message into its own clone, so one
                // member's changes do not carry into the next.
                ValidationResult new_child_validation_result = validation_result.Clone();
                if (!mv.Pass(composite_object, ref new_child_validation_result))
                {
                    // Only leaf failures are appended here. A failing nested composite adds its
                    // members' results to the clone it was given and only turns overall_success
                    // false at this level.
                    if (!(mv.ValueValidator is CompositeValidator))
                    {
                        validation_result.AllResults.Add(new_child_validation_result);
                    }
                    overall_success = false;
                }
            }
            // Removed on exit, so the same object reached later along a different, non-cyclic path
            // is validated again.
            if (composite_object != null)
                validated_objects.Value.Remove(composite_object);
            return overall_success ^ Negated;
        }//Pass
        #endregion //IValidator Members
    }//CompositeValidator
}//LordaLia.Validation
