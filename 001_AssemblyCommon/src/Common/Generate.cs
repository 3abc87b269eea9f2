/*
 * Runs one-time static setup for every component and table-set type found in the assemblies
 * currently loaded into the AppDomain. It uses reflection to close the ES generic helper classes
 * over each type and invoke their public static init methods. Assemblies loaded after Init runs
 * are not scanned, so it must be called once all such types are loaded and before the helpers are
 * used.
 */
using System;
using System.Linq;

namespace ILUtilities
{
    public static class Initer
    {
        /// <summary>
        /// Types are matched by interface name string, not by typeof, so a type is picked up only
        /// when it implements an interface whose name matches exactly.
        /// </summary>
        public static void Init()
        {
            foreach( System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies() )
            {
                var types = from t in assembly.GetTypes()
                    where t.GetInterface( "ES.IComponent" ) != null
                    select t;

                foreach( Type type in types )
                {
                    Type interp = typeof( ES.ComponentInterpolatorFunctions<> );
                    Type interpType = interp.MakeGenericType( type );
                    // Invoke ignores its first argument for static methods, and the empty array
                    // matches the parameterless init method.
                    interpType.GetMethod( "InitInterpolateAction", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static ).Invoke( interpType, new Object[] { } );
                }

                var types2 = from t in assembly.GetTypes()
                    where t.GetInterface( "ES.ITableSet" ) != null && t != typeof( ES.TableSet<> )
                    select t;

                foreach( Type type in types2 )
                {
                    Type ts = typeof( ES.TableSet<> );
                    Type tsType = ts.MakeGenericType( type );
                    // A generic table-set type yields a closed type that still has open
                    // parameters. Static methods on such a type cannot be invoked through
                    // reflection, so its reset, clear, copy and merge setup is skipped.
                    if( tsType.ContainsGenericParameters == false )
                    {
                        System.Reflection.MethodInfo resetInit = tsType.GetMethod( "InitResetAction", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static );
                        System.Reflection.MethodInfo clearInit = tsType.GetMethod( "InitClearAction", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static );
                        System.Reflection.MethodInfo copyInit = tsType.GetMethod( "InitCopyAction", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static );
                        System.Reflection.MethodInfo mergeInit = tsType.GetMethod( "InitMergeAction", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static );
                        resetInit.Invoke( tsType, new Object[] { } );
                        clearInit.Invoke( tsType, new Object[] { } );
                        copyInit.Invoke( tsType, new Object[] { } );
                        mergeInit.Invoke( tsType, new Object[] { } );
                    }



                    Type tspf = typeof( ES.TableSetPackerFunctions<> );
                    Type tspfType = tspf.MakeGenericType( type );
                    System.Reflection.MethodInfo functionsInit = tspfType.GetMethod( "InitPackerFunctions", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static );
                    // Here the check is on the MethodInfo rather than the type, with the same
                    // effect of skipping open generic cases.
                    if( functionsInit.ContainsGenericParameters == false )
                    {
                        functionsInit.Invoke( tspfType, new Object[] { } );
                    }

                    Type tsiType = typeof( ES.TableSetInterpolatorFunctions<> );
                    Type tsiRealType = tsiType.MakeGenericType( type );
                    System.Reflection.MethodInfo tsiInit = tsiRealType.GetMethod( "InitInterpolateAction", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static );
                    if( tsiInit.ContainsGenericParameters == false )
                    {
                        tsiInit.Invoke( tsiRealType, new Object[] { } );
                    }
                     
                }
            }
        }
    }

}
