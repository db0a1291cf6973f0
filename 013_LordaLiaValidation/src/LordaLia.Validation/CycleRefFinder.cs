/*
 * Depth-first search over the CompositeValidator graph for a validator that contains itself
 * through nested members. The set holds only the validators on the current path, so a validator
 * shared by two branches is not reported. DataPath receives the dotted path where the cycle
 * closes, such as "Root.Child" when Child's validator is the root's.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LordaLia.Validation
{
    class CycleRefFinder
    {
        HashSet<CompositeValidator> composites = new HashSet<CompositeValidator>();
        public string DataPath;

        public bool Check(CompositeValidator composite_validator, string data_path)
        {
            if (composites.Contains(composite_validator))
            {
                DataPath = data_path;
                return true;
            }

            composites.Add(composite_validator);
            
            foreach (MemberValidator mv in composite_validator.MemberValidators)
            {
                CompositeValidator cv = mv.ValueValidator as CompositeValidator;
                if (cv != null && Check(cv, data_path + "." + mv.MemberPath))
                    return true;
            }
            composites.Remove(composite_validator);
            return false;
        }//Check
    }//CycleRefFinder
}//LordaLia.Validation
