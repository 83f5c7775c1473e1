/*
 * Holds eight DLR call sites, each bound by a ClojureCreateInstanceBinder from the default
 * ClojureContext. A call passes a Type followed by the constructor arguments. The static
 * constructor runs every setter once, so all fields are set before any caller can read them. Each
 * setter can also be called again to replace its site, and it returns the new one. sf0 takes four
 * objects and two ints after the Type; sf1 through sf7 take four objects each.
 */
using clojure.lang.Runtime;
using clojure.lang.Runtime.Binding;
using System;
using System.Runtime.CompilerServices;

public class __InternalDynamicExpressionInits_16498
{
  /// <summary>
  /// Delegate shape: call site, Type, four objects, two ints, returning object. It pairs with a
  /// binder count of 6.
  /// </summary>
  public static CallSite<Func<CallSite, Type, object, object, object, object, int, int, object>> sf0;
  /// <summary>
  /// sf1 to sf7 share one shape (call site, Type, four objects, returning object), but each site
  /// keeps its own rule cache, so they are separate objects.
  /// </summary>
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf1;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf2;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf3;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf4;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf5;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf6;
  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf7;

  /// <summary>
  /// Setter order does not matter, since each setter writes only its own field.
  /// </summary>
  static __InternalDynamicExpressionInits_16498()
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
    // The count 6 covers the six arguments after the Type: four objects and two ints.
    return sf0 = CallSite<Func<CallSite, Type, object, object, object, object, int, int, object>>.Create((CallSiteBinder) ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 6));
  }

  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf1_setter()
  {
    // The count 4 matches the four object arguments in this site's delegate.
    return sf1 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder) ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
  }

  public static CallSite<Func<CallSite, Type, object, object, object, object, object>> sf2_setter()
  {
    // Same binder and count as sf1, giving a separate site with its own cache.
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
    // The last setter, with the same shape as sf1 through sf6; after it runs every field is
    // non-null.
    return sf7 = CallSite<Func<CallSite, Type, object, object, object, object, object>>.Create((CallSiteBinder) ClojureCreateInstanceBinder.CreateMe(ClojureContext.Default, 4));
  }
}
