/*
 * Holds eight DLR call sites whose binders, made by ClojureCreateInstanceBinder.CreateMe with
 * ClojureContext.Default, receive a Type followed by its arguments. The static constructor calls
 * all eight setters, so every field is filled on first use of the type. A setter may be called
 * again later to rebuild one site, and it returns the fresh site. sf0 is the only site with int
 * parameters and a count of 6; the other seven take four objects and a count of 4.
 */
using clojure.lang.Runtime;
using clojure.lang.Runtime.Binding;
using System;
using System.Runtime.CompilerServices;

public class __InternalDynamicExpressionInits_16556
{
  /// <summary>
  /// Delegate for sf0: call site, Type, four objects and two int values, returning object.
  /// </summary>
  public static CallSite<Func<CallSite, Type, object, object, object, object, int, int, object>> sf0;
  /// <summary>
  /// sf1 to sf7 each take call site, Type and four objects. They are distinct sites, so each caches
  /// its own bindings.
  /// </summary>
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf1;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf2;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf3;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf4;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf5;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf6;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf7;

  /// <summary>
  /// Each setter assigns only its own field, so this order carries no dependency.
  /// </summary>
  static __InternalDynamicExpressionInits_16556()
  {
    sf0_setter();
    sf1_setter();
    sf2_setter();
    sf3_setter();
    sf4_setter();
    sf5_setter();
    sf6_setter();
    sf7_setter();
  }

  public static CallSite<Func<CallSite, Type, object, object, object, object, int, int, object>> sf0_setter()
  {
    // The argument count of 6 matches the four object and two int parameters that follow the Type.
    return sf0 = CallSite<Func<CallSite, Type, object, object, object, object, int, int, object>>.Create((CallSiteBinder) ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 6));
  }

  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf1_setter()
  {
    // Four object arguments, so the binder is created with a count of 4.
    return sf1 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder) ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
  }

  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf2_setter()
  {
    // Identical binder setup to sf1, kept as a separate site.
    return sf2 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder) ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
  }

  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf3_setter()
  {
    return sf3 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder) ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
  }

  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf4_setter()
  {
    return sf4 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder) ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
  }

  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf5_setter()
  {
    return sf5 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder) ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
  }

  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf6_setter()
  {
    return sf6 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder) ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
  }

  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf7_setter()
  {
    // Final setter; once it runs every sf field holds a site.
    return sf7 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder) ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
  }
}
