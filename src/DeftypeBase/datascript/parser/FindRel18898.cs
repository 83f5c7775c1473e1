/*
 * Abstract base that stores one elements value with metadata, an extension map and two hash
 * integers, and its constructors do nothing beyond assigning them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using clojure.lang;

namespace DeftypeBase.datascript.parser {
    public abstract partial class FindRel18898 : clojure.lang.IObj, clojure.lang.IPersistentMap, clojure.lang.Associative, global::datascript.parser.ITraversable, clojure.lang.ILookup, clojure.lang.IPersistentCollection, System.Collections.IDictionary, clojure.lang.IRecord, clojure.lang.IHashEq, clojure.lang.IKeywordLookup, clojure.lang.Counted, global::datascript.parser.IFindElements {
        /// <summary>
        /// Leaves every field at its default value.
        /// </summary>
        public FindRel18898() {
        }
        
        /// <summary>
        /// The two overloads below funnel into this one, which assigns all five values without
        /// checking them.
        /// </summary>
        public FindRel18898(Object elements, Object meta, Object extmap, int hash, int hasheq) {
            this.elements = elements;
            this.__meta = meta;
            this.__extmap = extmap;
            this.__hash = hash;
            this.__hasheq = hasheq;
        }
        
        /// <summary>
        /// Wraps elements with no metadata, no extension map and both hash values at 0.
        /// </summary>
        public FindRel18898(Object elements) : this(elements, null, null, 0, 0) {
        }
        
        /// <summary>
        /// Keeps the given metadata and extension map but starts both hash values at 0.
        /// </summary>
        public FindRel18898(Object elements, Object meta, Object extmap) : this(elements, meta, extmap, 0, 0) {
        }
    }
}
