/*
 * Builds interpolation routines at runtime that blend two snapshots of component tables.
 * Interpolator.Init must fill the map from field type to IL emitter first. After that,
 * ComponentInterpolatorFunctions<C>.InitInterpolateAction emits a method that writes a blend of
 * each interpolatable field into the first component.
 * TableSetInterpolatorFunctions<T>.InitInterpolateAction emits a method that passes qualifying
 * table fields to TableInterpolator.Interpolate, which pairs rows by id and calls the component
 * routine. When a routine was never initialised, the Interpolate entry points try to bind a
 * matching method from a type named ILGenerated in another assembly, and throw if that type is not
 * found.
 */
using BEPUutilities;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Linq;


namespace ES
{
	public class TableSetInterpolatorFunctions<T> where T : class, new()
	{
		/// <summary>
		/// Cached per T; stays null until InitInterpolateAction builds it or Interpolate binds it
		/// lazily.
		/// </summary>
		public	static	Action<TableSet<T>, TableSet<T>, float>	interpolateAction;


		public static void Interpolate(TableSet<T> t1, TableSet<T> t2, float factor) 
		{
			// Lazy fallback: binds a static DoInterpolate with the same three-parameter signature
			// instead of emitting IL here.
			if ( interpolateAction == null ) 
			{
				var managedInterpolator = Type.GetType("ILGenerated, CommonGameGeneratedAssembly");
				if (managedInterpolator != null) 
				{
					MethodInfo doInterpolate = managedInterpolator.GetMethod("DoInterpolate", new Type[] {typeof(TableSet<T>), typeof(TableSet<T>), typeof(float)});
					interpolateAction = (Action<TableSet<T>, TableSet<T>, float>) Delegate.CreateDelegate(typeof(Action<TableSet<T>, TableSet<T>, float>), doInterpolate);
				} else
					throw new Exception("TableSetInterpolatorFunctions<" + typeof(T).Name + "> haven't been inited before usage");
			}
			interpolateAction(t1, t2, factor);
		}
		

		public static void InitInterpolateAction() 
		{
			if ( interpolateAction != null )
				return;

			// skipVisibility is true and the method is attached to this assembly's module, so the
			// emitted IL can read the fields of T directly.
			DynamicMethod doInterpolate = new DynamicMethod("DoInterpolateTableSet_" + typeof(T).ToString(), null, new[]{typeof(TableSet<T>), typeof(TableSet<T>), typeof(float)}, Assembly.GetExecutingAssembly().ManifestModule, true);
			ILGenerator generator = doInterpolate.GetILGenerator();
            
            MethodInfo interpolateTableMethod = typeof(TableInterpolator).GetMethod("Interpolate");
            
			FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public);
			// Only fields whose type implements ITable are used, in name order. The first generic
			// argument of each is taken as the component type.
			foreach (var f in fields.Where(fld => typeof(ITable).IsAssignableFrom(fld.FieldType)).OrderBy(f => f.Name)) 
			{
				Type tableTp = f.FieldType.GetGenericArguments()[0];
				bool hasAttribute = false;

				//	loop components for add attributes
				FieldInfo[] cFields = tableTp.GetFields(BindingFlags.Instance | BindingFlags.Public);
				foreach (var cf in cFields) 
				{
					if ( cf.GetCustomAttributes(typeof(InterpolateAttribute), false).Any() )
					{
						hasAttribute = true;
						break;
					}
				}

				// A table whose component has no field marked InterpolateAttribute gets no emitted
				// call, so it is left unchanged.
				if (hasAttribute)
				{
					MethodInfo call = interpolateTableMethod.MakeGenericMethod(new Type[]{tableTp});
	                // The emitted IL amounts to TableInterpolator.Interpolate<C>(t1.f, t2.f,
	                // factor).
	                generator.Emit(OpCodes.Ldarg_0);
	                generator.Emit(OpCodes.Ldfld, f);
	                generator.Emit(OpCodes.Ldarg_1);
	                generator.Emit(OpCodes.Ldfld, f);
	                generator.Emit(OpCodes.Ldarg_2);
	                generator.Emit(OpCodes.Call, call);
				}
			}
	        // Ret is needed even when no table qualified; in that case the delegate does nothing.
	        generator.Emit(OpCodes.Ret);

			interpolateAction = (Action<TableSet<T>, TableSet<T>, float>) doInterpolate.CreateDelegate(typeof(Action<TableSet<T>, TableSet<T>, float>));
		}
		
	}


	public class TableInterpolator 
	{
		public static void Interpolate<C>(Table<C> table1, Table<C> table2, float factor) where C : IComponent, new()
		{
			// Merge-style walk over two id lists, which must be ascending. For example, ids
			// {1,3,5} against {3,4,5}: 1 < 3 advances i, 3 == 3 blends, 5 > 4 advances j, and 5 ==
			// 5 blends. Results go into table1, and rows found in only one table are untouched.
			int i = 0;
			int j = 0;
			int n1 = table1.count;
			int n2 = table2.count;

			while (i < n1 && j < n2) 
			{
				if (table1.ids[i] == table2.ids[j]) {
					ComponentInterpolatorFunctions<C>.Interpolate(ref table1.data[i], table2.data[j], factor);
					i++;
					j++;
				} else if (table1.ids[i] > table2.ids[j]) {
					j++;
				} else {
					i++;
				}
			}
		}
	}


	
	public class ComponentInterpolatorFunctions<C> where C : IComponent
	{
		/// <summary>
		/// The first component is passed by ref so that blended fields are written back into the
		/// table's storage in place.
		/// </summary>
		private delegate void UnpackActionDelegate(ref C c1, C c2, float factor);
		private static UnpackActionDelegate interpolateAction;


		//	---Interpolation part---
		public static void Interpolate(ref C c1, C c2, float factor) 
		{
			if ( interpolateAction == null ) 
			{
				var managedInterpolator = Type.GetType("ILGenerated, CommonGameGeneratedAssembly");
				if (managedInterpolator != null) 
				{
					MethodInfo doInterpolate = managedInterpolator.GetMethod("DoCInterpolate", new[] {typeof(C).MakeByRefType(), typeof(C), typeof(float)});
					interpolateAction = (UnpackActionDelegate) Delegate.CreateDelegate(typeof(UnpackActionDelegate), doInterpolate);
				} else
					throw new Exception("ComponentInterpolatorFunctions<" + typeof(C).Name + "> haven't been inited before usage");
			}
			interpolateAction(ref c1, c2, factor);
		}
		

		public static void InitInterpolateAction() 
		{
			if ( interpolateAction != null )
				return;

			DynamicMethod doInterpolate = new DynamicMethod("DoInterpolateComponent_" + typeof(C).ToString(), null, new[]{typeof(C).MakeByRefType(), typeof(C), typeof(float)}, Assembly.GetExecutingAssembly().ManifestModule, true);
			ILGenerator generator = doInterpolate.GetILGenerator();
            
			FieldInfo[] fields = typeof(C).GetFields(BindingFlags.Instance | BindingFlags.Public);
			// Fields are taken in name order. A field whose type has no entry in the interpolators
			// map is skipped. Interpolator.Init must have run first, because FindInterpolator
			// reads that dictionary.
			foreach (var f in fields.OrderBy(f => f.Name)) 
			{
				if ( f.GetCustomAttributes(typeof(InterpolateAttribute), false).Any() )
				{
					Action<ILGenerator> interpolate = Interpolator.FindInterpolator(f.FieldType);
					if ( interpolate != null ) 
					{
						// The stack ends up as the address of c1 (the store target), c1.f, c2.f
						// and factor. The emitted call consumes the last three values, and Stfld
						// stores its result, giving c1.f = Interpolate(c1.f, c2.f, factor).
						generator.Emit(OpCodes.Ldarg_0);
						generator.Emit(OpCodes.Ldarg_0);
						generator.Emit(OpCodes.Ldfld, f);

						generator.Emit(OpCodes.Ldarg_1);
						generator.Emit(OpCodes.Ldfld, f);
						generator.Emit(OpCodes.Ldarg_2);

						interpolate(generator);
						generator.Emit(OpCodes.Stfld, f);
					}
				}
			}
	        generator.Emit(OpCodes.Ret);

			interpolateAction = (UnpackActionDelegate) doInterpolate.CreateDelegate(typeof(UnpackActionDelegate));
		}
	}
	


	public class Interpolator
	{
		/// <summary>
		/// Maps a field type to an emitter that writes a call to the matching Interpolate overload;
		/// Init fills it.
		/// </summary>
		public static Dictionary<Type, Action <ILGenerator>> interpolators;
		

		//	for simple interpolation
		public static void Interpolate<T>(TableSet<T> t1, TableSet<T> t2, float factor) where T : class, new()
		{
			TableSetInterpolatorFunctions<T>.Interpolate(t1, t2, factor);
		}
		


		public static Action <ILGenerator> FindInterpolator(Type type)
		{
			Action<ILGenerator> value;
			if ( !interpolators.TryGetValue(type, out value) )
				return null;

			return value;
		}

		/// <summary>
		/// Linear blend a + (b - a) * factor, truncated on the cast. For example, bytes 10 and 20
		/// at 0.25 give 12.5, which becomes 12.
		/// </summary>
		public static byte Interpolate (byte a, byte b, float factor) 		{return (byte)(a + (b - a) * factor);}
		public static int Interpolate (int a, int b, float factor) 		{return (int)(a + (b - a) * (double)factor);}
		/// <summary>
		/// The difference is taken in double so that b &lt; a does not wrap; for example, 10 and 4
		/// at 0.5 give 7.
		/// </summary>
		public static uint Interpolate (uint a, uint b, float factor) 		{return (uint)(a + ((double)b - (double)a) * factor);}
		/// <summary>
		/// The method branches so the unsigned difference is never negative; for example, a=10,
		/// b=4, factor 0.5 gives 10 - 3 = 7.
		/// </summary>
		public static ulong Interpolate (ulong a, ulong b, float factor) 		{return b >= a ? a + (ulong)((b - a) * (double)factor) : a - (ulong)((a - b) * (double)factor);}
		public static float Interpolate (float a, float b, float factor) 		{return (float)(a + (b - a) * factor);}


		protected static void InitInterpolatorCodes()
		{
			interpolators = new Dictionary<Type, Action<ILGenerator>>();

			interpolators[typeof(byte)] 	= generator => { GenerateInterpolateCode<Interpolator, byte>(generator); };
			interpolators[typeof(int)] 		= generator => { GenerateInterpolateCode<Interpolator, int>(generator); };
			interpolators[typeof(uint)] 	= generator => { GenerateInterpolateCode<Interpolator, uint>(generator); };
			interpolators[typeof(ulong)] 	= generator => { GenerateInterpolateCode<Interpolator, ulong>(generator); };
			interpolators[typeof(float)] 	= generator => { GenerateInterpolateCode<Interpolator, float>(generator); };
		}
		
		public static void Init()
		{
			InitInterpolatorCodes();
		}

		/// <summary>
		/// Emits a call to the public static Interpolate(CastType, CastType, float) declared on
		/// InterpolatorProvider, which consumes two values and the factor from the stack.
		/// </summary>
		protected static void GenerateInterpolateCode<InterpolatorProvider, CastType>(ILGenerator generator) 
		{
			MethodInfo method = typeof(InterpolatorProvider).GetMethod("Interpolate", BindingFlags.Static | BindingFlags.Public, null, new Type[] {typeof(CastType), typeof(CastType), typeof(float)}, null);
			generator.Emit(OpCodes.Call, method);
		}
			
	}

}
