/*
 * Defines versioned XML change sets for a namespaced document. Each set has a "changes" root, and
 * the root's namespace says which kind of change it is. A set holds an ordered list of delete,
 * update and insert actions, each aimed at a slash-separated element path. Serialize and
 * Deserialize turn a set into bytes and back, with Deserialize trying every kind in turn until one
 * accepts the root. Each action's Apply edits a caller's XmlDocument in place and returns it.
 * CreateOrderedList moves inserts so that each delete is directly followed by the insert with the
 * same target.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2 {
  using System.Xml;
  using System.Xml.Serialization;
  using System;
  using System.Text;
  
  
  /// <remarks/>
  public abstract class BaseChange_v1_10: QualeNixDocChanges {
    /// <summary>
    /// Each constant is the root namespace of one change kind. The subclasses' XmlRoot attributes
    /// and GetNamespace both use these constants, so changing a value changes how that kind is
    /// written and which input Deserialize recognises as that kind.
    /// </summary>
    public const string ns_project_changes_v1_10 = "uz:rwc:document:project:1.10";
    public const string ns_accept_changes_v1_10 = "uz:rwc:document:accepted:1.10";
    public const string ns_resend_changes_v1_10 = "uz:rwc:document:resend:1.10";
    public const string ns_arrived_changes_v1_10 = "uz:rwc:document:arrived:1.10";
    public const string ns_reviewed_changes_v1_10 = "uz:rwc:document:reviewed:1.10";
    public const string ns_uncredited_changes_v1_10 = "uz:rwc:document:uncredited:1.10";
    public const string ns_foreign_changes_v1_10 = "uz:rwc:document::foreign:1.10";
    public const string ns_entered_changes_v1_10 = "uz:rwc:document::entered:1.10";
    public const string ns_exited_changes_v1_10 = "uz:rwc_document::exited:1.10";
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("delete", Type=typeof(DeleteAction_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("update", Type=typeof(UpdateAction_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("insert", Type=typeof(InsertAction_v1_10))]
    public System.Collections.Generic.List<CorrectAction_v1_10> actions;

    /// <summary>
    /// Writes this set as indented XML in the given encoding and returns the bytes. GetNamespace
    /// throws for any runtime type it does not list, so only the nine listed subclasses can be
    /// serialized.
    /// </summary>
    public byte[] Serialize(System.Text.Encoding encoding, bool omitXmlDeclaration) {
      
      string ns = GetNamespace(GetType());
      System.Xml.Serialization.XmlSerializerNamespaces ns2 = new System.Xml.Serialization.XmlSerializerNamespaces();
      // Binding the namespace to the empty prefix makes it the default namespace, so elements are
      // written without a generated prefix.
      ns2.Add(string.Empty, ns);

      System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
      settings.Indent = true;
      settings.OmitXmlDeclaration = omitXmlDeclaration;
      settings.Encoding = encoding;
      using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
        using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, settings)) {
          System.Xml.Serialization.XmlSerializer serializer = XmlParser.GetXmlSerializer(this.GetType(), ns);
          serializer.Serialize(writer, this, ns2);
          return stream.ToArray();
        }
      }
    }

    /// <summary>
    /// Picks the change kind by trial. Each candidate serializer expects a "changes" root in its
    /// own namespace, so the first type whose namespace matches the input is the one returned.
    /// </summary>
    public static BaseChange_v1_10 Deserialize(byte[] bytes) {

      Type[] types = new Type[]{ typeof(ProjectChanges_v1_10),
                                typeof(AcceptChanges_v1_10),
                                typeof(ResendChanges_v1_10),
                                typeof(ArrivedChanges_v1_10),
                                typeof(ReviewedChanges_v1_10),
                                typeof(UncreditChanges_v1_10),
                                typeof(ForeignChanges_v1_10),
                                typeof(EnteredChanges_v1_10),
                                typeof(ExitedChanges_v1_10)
      };

      using (System.IO.MemoryStream stream = new System.IO.MemoryStream(bytes)) {
        foreach (Type type in types) {
          // Every attempt must read from the start, because a failed attempt may already have
          // advanced the stream.
          stream.Seek(0, System.IO.SeekOrigin.Begin);
          System.Xml.Serialization.XmlSerializer serializer = XmlParser.GetXmlSerializer(type, null);
          try {
            // XmlSerializer throws InvalidOperationException when the root element's name or
            // namespace differs from the type's XmlRoot, so a mismatch simply moves on to the next
            // candidate.
            return (BaseChange_v1_10)serializer.Deserialize(stream);
          } catch {
            // Failures of every type but the last are discarded, whatever their cause. The caller
            // therefore only ever sees the exception from the final candidate,
            // ExitedChanges_v1_10.
            if (type == types[types.Length - 1]) {
              throw;
            }
          }  
        }// end-foreach changes
      }
      // The loop either returns or rethrows on the last type, so this line is reached only if the
      // type array is empty.
      throw new Exception("Can't deserialize qualenix_doc changes");
    }

    /// <summary>
    /// Compares exact types, so a class derived from one of the listed subclasses falls through to
    /// the exception, just like an unlisted type.
    /// </summary>
    public static string GetNamespace(Type type_of_change) { 
      if (type_of_change == typeof(ProjectChanges_v1_10)) {
        return ns_project_changes_v1_10;
      } else if (type_of_change == typeof(AcceptChanges_v1_10)) {
        return ns_accept_changes_v1_10;
      } else if (type_of_change == typeof(ResendChanges_v1_10)) {
        return ns_resend_changes_v1_10;
      } else if (type_of_change == typeof(ArrivedChanges_v1_10)) {
        return ns_arrived_changes_v1_10;
      } else if (type_of_change == typeof(ReviewedChanges_v1_10)) {
        return ns_reviewed_changes_v1_10;
      } else if (type_of_change == typeof(UncreditChanges_v1_10)) {
        return ns_uncredited_changes_v1_10;
      } else if (type_of_change == typeof(ForeignChanges_v1_10)) {
        return ns_foreign_changes_v1_10;
      } else if (type_of_change == typeof(EnteredChanges_v1_10)) {
        return ns_entered_changes_v1_10;
      } else if (type_of_change == typeof(ExitedChanges_v1_10)) {
        return ns_exited_changes_v1_10;
      }

      throw new Exception("unknown kind of change");
    }

    
    internal void Optimize() {
      if (this.actions != null && this.actions.Count < 2) {
        ;
      }
    }

    /// <summary>
    /// Returns the index of the first InsertAction_v1_10 at or after start_pos whose target string
    /// equals the delete's target, or -1 if there is none. Subclasses of InsertAction_v1_10 are not
    /// matched because the type test is exact.
    /// </summary>
    private int FindCorrespondedInsert(DeleteAction_v1_10 delete, System.Collections.Generic.List<CorrectAction_v1_10> actions, int start_pos) {
      for (int i = start_pos; i < actions.Count; i++) {
        if (actions[i].GetType() == typeof(InsertAction_v1_10)) {
          InsertAction_v1_10 insert = (InsertAction_v1_10)actions[i];
          if (delete.target == insert.target) {
            return i;
          }
        }
      }

      return -1;
    }

    /// <summary>
    /// Round-trips both payloads through UTF-8 XML and compares their root elements strictly. Both
    /// delete.data and insert.data must be non-null.
    /// </summary>
    private bool HasOnlyNewOrUpdatedData(DeleteAction_v1_10 delete, InsertAction_v1_10 insert) {
      
      XmlDocument xml_delete = new XmlDocument();
      XmlDocument xml_insert = new XmlDocument();
      
      using (System.IO.MemoryStream stream_delete = new System.IO.MemoryStream(delete.data.Serialize(Encoding.UTF8))) {
        xml_delete.Load(stream_delete);
      }
      using (System.IO.MemoryStream stream_insert = new System.IO.MemoryStream(insert.data.Serialize(Encoding.UTF8))) {
        xml_insert.Load(stream_insert);
      }

      return HasOnlyNewOrUpdatedTags(xml_delete.DocumentElement, xml_insert.DocumentElement, true);
    }

    /// <summary>
    /// Checks that every child of prev_tag reappears, in the same order and with the same name,
    /// among the children of new_tag. Unmatched children of new_tag are skipped. Only element names
    /// and attribute names are compared, never values.
    /// </summary>
    private bool HasOnlyNewOrUpdatedTags(XmlElement prev_tag, XmlElement new_tag, bool strong_check) {
      if (prev_tag.Name != new_tag.Name) {
        return false;
      }

      if (!HasOnlyNewOrUpdatedAttributes(prev_tag, new_tag, strong_check)) {
        return false;
      }

      int p_i = 0;
      int n_i = 0;

      for ( p_i = 0, n_i = 0; (p_i < prev_tag.ChildNodes.Count) && (n_i < new_tag.ChildNodes.Count); ) {
      
        // Under strong_check the children of both tags must be equal in number. The test runs only
        // while both tags still have children, so two childless tags pass.
        if (strong_check) {
          if (prev_tag.ChildNodes.Count != new_tag.ChildNodes.Count) {
            return false;
          }
        }

        if (p_i >= prev_tag.ChildNodes.Count && n_i < new_tag.ChildNodes.Count) { 
          return true; // только позиция
        }

        if (n_i >= new_tag.ChildNodes.Count && p_i < prev_tag.ChildNodes.Count) {
          return false; // удалены теги
        }
        
        // Every child must be an element. A text or comment child makes this cast throw
        // InvalidCastException.
        XmlElement p_node = (XmlElement)prev_tag.ChildNodes[p_i];
        XmlElement n_node = (XmlElement)new_tag.ChildNodes[n_i];

        // Nested levels are always compared strictly, whatever strong_check was at this level.
        if (p_node.Name == n_node.Name) { // совпали именами тегов, проверяем внутри
        
          if (!HasOnlyNewOrUpdatedTags(p_node, n_node, true)) {
            return false;
          }
          p_i += 1;
          n_i += 1;
          
        } else { // имена тегов не совпали, двигаем позицию в новом теге

          // A mismatch consumes only the new child, so extra tags in new_tag are stepped over.
          n_i += 1;
        }

      }

      // If every previous child was matched, the comparison succeeds. Example: prev [A,B] against
      // new [B,A] skips B, matches A, then runs out of new children with p_i=1, so the result is
      // false.
      return p_i == prev_tag.ChildNodes.Count;
    }

    /// <summary>
    /// Attribute names are matched in document order, skipping extra names in new_tag. A prev_tag
    /// with no attributes always passes. A prev_tag that has attributes fails against a new_tag
    /// that has none.
    /// </summary>
    private bool HasOnlyNewOrUpdatedAttributes(XmlElement prev_tag, XmlElement new_tag, bool strong_check) {
      if (!prev_tag.HasAttributes) {
        return true;
      }

      if (!new_tag.HasAttributes) {
        return false;
      }

      if (strong_check) {
        if (prev_tag.Attributes.Count != new_tag.Attributes.Count) {
          return false;
        }
      }

      // The two indexes walk both collections in step, and a name mismatch advances only n_i.
      int p_i = 0;
      int n_i = 0;
      for ( p_i = 0, n_i = 0; (p_i < prev_tag.Attributes.Count) && (n_i < new_tag.Attributes.Count); ) {
        if (p_i >= prev_tag.Attributes.Count && n_i < new_tag.Attributes.Count) {
          return true; // только позиция
        }

        if (n_i >= new_tag.Attributes.Count && p_i < prev_tag.Attributes.Count) {
          return false; // удалены теги
        }
        
        XmlAttribute p_attr = prev_tag.Attributes[p_i];
        XmlAttribute n_attr = new_tag.Attributes[n_i];
        if (p_attr.Name == n_attr.Name) { // совпали имена аттрибутов, двигаем сразу оба счетчика
          p_i += 1;
          n_i += 1;
        } else { // имена аттрибутов не совпали, двигаем позицию в новом теге
          n_i += 1;
        }
      }

      // With equal counts, p_i equals n_i only when no attribute was skipped. Example: [a,b]
      // against [a,b] ends at 2 and 2, which is true. [a,b] against [b,a] ends at 1 and 2, which
      // is false.
      if (strong_check) { // если идет строгое сравнения, то каунты должны совпадать
        return p_i == n_i;
      } else {
        return p_i == prev_tag.Attributes.Count;
      }
    }

    /// <summary>
    /// Walks the actions and moves the first later insert with the same target directly after each
    /// delete. Example: [delete X, update Y, insert X] becomes [delete X, insert X, update Y]. The
    /// list length never changes, and this.actions must not be null.
    /// </summary>
    internal System.Collections.Generic.List<CorrectAction_v1_10> CreateOrderedList(bool create_new_if_will_be_modified) {
      

      // When create_new_if_will_be_modified is false, created_new starts as true, so moves edit
      // this.actions in place. When it is true, the first move replaces result with a deep copy,
      // leaving this.actions untouched.
      bool created_new = !create_new_if_will_be_modified;
      
      System.Collections.Generic.List<CorrectAction_v1_10> result = this.actions;
      for (int a_i = 0; a_i < result.Count; a_i++) {
        
        DeleteAction_v1_10 delete = result[a_i] as DeleteAction_v1_10;
        if (delete != null) {
          // The search starts after the delete, so an insert that already precedes its delete is
          // left where it is.
          int i_i = FindCorrespondedInsert(delete, result, a_i + 1);
          if (i_i != -1) {
            InsertAction_v1_10 insert = (InsertAction_v1_10)result[i_i];
            if (delete.target == insert.target) {
              if (i_i != a_i + 1) {
                // The copy is made only when a move is actually needed, so an already ordered list
                // is returned as this.actions itself.
                if (!created_new) {
                  result = new System.Collections.Generic.List<CorrectAction_v1_10>();
                  foreach (CorrectAction_v1_10 a in this.actions) {
                    result.Add(a.Clone());
                  }
                  created_new = true;
                }
                // The index i_i lies after a_i+1, so removing it first does not shift position
                // a_i+1. A clone of the insert is placed right after the delete.
                result.RemoveAt(i_i);
                result.Insert(a_i + 1, insert.Clone());
              }
            }
          }
        }

      }

      return result;
    }
  }// end-BaseChange_v1_10

  /// <remarks/>
  [System.Xml.Serialization.XmlRootAttribute("changes", Namespace=BaseChange_v1_10.ns_project_changes_v1_10)]
  public class ProjectChanges_v1_10: BaseChange_v1_10 {
    /// <summary>
    /// Each subclass pairs one namespace constant with one change kind. All of them share the root
    /// name "changes", so only the namespace tells the kinds apart.
    /// </summary>
    protected override QualeNixDocChangeKind GetOperation() {
      return QualeNixDocChangeKind.Project;
    }
  }// end-ProjectChanges_v1_10

  /// <remarks/>
  [System.Xml.Serialization.XmlRootAttribute("changes", Namespace=BaseChange_v1_10.ns_accept_changes_v1_10)]
  public class AcceptChanges_v1_10: BaseChange_v1_10 {
    protected override QualeNixDocChangeKind GetOperation() {
      return QualeNixDocChangeKind.Accept;
    }
  }// end-AcceptChanges_v1_10

  /// <remarks/>
  [System.Xml.Serialization.XmlRootAttribute("changes", Namespace=BaseChange_v1_10.ns_resend_changes_v1_10)]
  public class ResendChanges_v1_10: BaseChange_v1_10 {
    protected override QualeNixDocChangeKind GetOperation() {
      return QualeNixDocChangeKind.Resend;
    }
  }// end-ResendChanges_v1_10

  /// <remarks/>
  [System.Xml.Serialization.XmlRootAttribute("changes", Namespace=BaseChange_v1_10.ns_arrived_changes_v1_10)]
  public class ArrivedChanges_v1_10: BaseChange_v1_10 {
    protected override QualeNixDocChangeKind GetOperation() {
      return QualeNixDocChangeKind.Arrive;
    }
  }// end-ArrivedChanges_v1_10

  /// <remarks/>
  [System.Xml.Serialization.XmlRootAttribute("changes", Namespace=BaseChange_v1_10.ns_reviewed_changes_v1_10)]
  public class ReviewedChanges_v1_10: BaseChange_v1_10 {
    protected override QualeNixDocChangeKind GetOperation() {
      return QualeNixDocChangeKind.Review;
    }
  }// end-ReviewedChanges_v1_10
  
  /// <remarks/>
  [System.Xml.Serialization.XmlRootAttribute("changes", Namespace=BaseChange_v1_10.ns_uncredited_changes_v1_10)]
  public class UncreditChanges_v1_10: BaseChange_v1_10 {
    protected override QualeNixDocChangeKind GetOperation() {
      return QualeNixDocChangeKind.Uncredit;
    }
  }// end-UncreditChanges_v1_10

  /// <remarks/>
  [System.Xml.Serialization.XmlRootAttribute("changes", Namespace=BaseChange_v1_10.ns_foreign_changes_v1_10)]
  public class ForeignChanges_v1_10: BaseChange_v1_10 {
    protected override QualeNixDocChangeKind GetOperation() {
      return QualeNixDocChangeKind.Foreign;
    }
  }// end-ForeignChanges_v1_10

  /// <remarks/>
  [System.Xml.Serialization.XmlRootAttribute("changes", Namespace=BaseChange_v1_10.ns_entered_changes_v1_10)]
  public class EnteredChanges_v1_10: BaseChange_v1_10 {
    protected override QualeNixDocChangeKind GetOperation() {
      return QualeNixDocChangeKind.Entered;
    }
  }// end-EnteredChanges_v1_10

  /// <remarks/>
  [System.Xml.Serialization.XmlRootAttribute("changes", Namespace=BaseChange_v1_10.ns_exited_changes_v1_10)]
  public class ExitedChanges_v1_10: BaseChange_v1_10 {
    protected override QualeNixDocChangeKind GetOperation() {
      return QualeNixDocChangeKind.Exited;
    }
  }// end-ExitedChanges_v1_10

  /// <remarks/>

  // CorrectAction
  public abstract class CorrectAction_v1_10  {
    
    /// <summary>
    /// target is a slash-separated path of element names, resolved from the document node, so its
    /// first step names the root element.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string target;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("CARRIER", Type=typeof(OTPR_CARRIER_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("FRONTIER_MARK", Type=typeof(OTPR_FRONTIER_MARK_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("JOINT_LOC", Type=typeof(OTPR_JOINT_LOC_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("OTPRDP", Type=typeof(OTPR_DP_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("OTPRDP_LOC", Type=typeof(OTPR_DP_LOC_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("PAC", Type=typeof(OTPR_PAC_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("PASS_MARK", Type=typeof(OTPR_PASS_MARK_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("PAY", Type=typeof(OTPR_PAY_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("PAY_K", Type=typeof(OTPR_PAY_K_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("PAY_V", Type=typeof(OTPR_PAY_V_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("PEREADR_INFO", Type=typeof(OTPR_PEREADR_INFO_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("PROLONGATION", Type=typeof(OTPR_PROLONGATION_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("ROUTE", Type=typeof(OTPR_ROUTE_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("ROUTE_LOC", Type=typeof(OTPR_ROUTE_LOC_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("RW_STAT", Type=typeof(OTPR_RW_STATMENT_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("PL", Type=typeof(OTPR_PL_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("PL_LOC", Type=typeof(OTPR_PL_LOC_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("REFUSE_EPD", Type=typeof(OTPR_REFUSE_EPD_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("REISSUE_INFO", Type=typeof(OTPR_REISSUE_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("ZPU_K", Type=typeof(OTPR_ZPU_K_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("ZPU_V", Type=typeof(OTPR_ZPU_V_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("SCHEMA", Type=typeof(OTPR_SCHEMA_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("SENDER_DOC", Type=typeof(OTPR_SENDER_DOC_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("CIM_INFO", Type=typeof(OTPR_CIM_INFO_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("SPEC_COND", Type=typeof(OTPR_SPEC_COND_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("SHTEMPEL", Type=typeof(OTPR_SHTEMPEL_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("VAGON", Type=typeof(OTPR_WAGON_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("TAKS", Type=typeof(OTPR_TAKS_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("TEXT", Type=typeof(OTPR_TEXT_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("TOOLS", Type=typeof(OTPR_TOOLS_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("PEREGR_V", Type=typeof(OTPR_PEREGR_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("OTPR", Type=typeof(OTPR_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("SEND_STAT", Type=typeof(OTPR_SENDER_STATMENT_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("JOINT", Type=typeof(OTPR_JOINT_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("ACTS", Type=typeof(OTPR_ACT_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("CLIENT", Type=typeof(OTPR_CLIENT_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("CLIENT_LOC", Type=typeof(OTPR_CLIENT_LOC_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("CONT", Type=typeof(OTPR_CONTAINER_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("COM_COND", Type=typeof(OTPR_COMMERCIAL_CONDITION_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("COLLECT_K", Type=typeof(OTPR_COLLECT_K_v1_10))]
    [System.Xml.Serialization.XmlElementAttribute("COLLECT_V", Type=typeof(OTPR_COLLECT_V_v1_10))]
    public BaseOTPRTag_v1_10 data;

    /// <summary>
    /// Implementations edit the given document in place and return that same instance.
    /// </summary>
    internal abstract XmlDocument Apply(XmlDocument otpr);

    static string m_slash = "/";
    static string m_slash_with_target = "/target:";

    /// <summary>
    /// In XPath 1.0 an unprefixed name matches only elements in no namespace. Each step therefore
    /// gets the "target" prefix, which the Apply methods bind to the root's namespace. Example:
    /// "OTPR/VAGON" becomes "target:OTPR/target:VAGON".
    /// </summary>
    protected string CorrectTarget(string target) {
      return "target:" + target.Replace(m_slash, m_slash_with_target);
    }

    /// <summary>
    /// Implementations copy the payload by serializing it and parsing it back, so the clone shares
    /// no tag object with the original.
    /// </summary>
    internal abstract CorrectAction_v1_10 Clone();

  }

  /// <remarks/>
  public class DeleteAction_v1_10: CorrectAction_v1_10 {
    /// <summary>
    /// Removes either individual attributes or a whole element. If the payload has attributes, each
    /// named attribute is removed from the matched element, and the element itself is removed only
    /// if none remain. Without a payload, or with one that has no attributes, the element is
    /// removed.
    /// </summary>
    internal override XmlDocument Apply(XmlDocument otpr) {
      XmlNamespaceManager nm = new XmlNamespaceManager(otpr.NameTable);
      // The prefix is bound to the root's namespace so that the path built by CorrectTarget can
      // match the namespaced elements.
      nm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

      XmlNodeList nodes = otpr.SelectNodes(this.CorrectTarget(this.target), nm);

      // The path must match exactly one node. Zero matches and several matches both throw, before
      // anything is changed.
      if (nodes.Count == 0) { 
        throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + this.target + "'");
      } else
      if (nodes.Count != 1) { 
        throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + this.target + "'");
      }

      XmlElement otpr_tag = (XmlElement)nodes.Item(0);
      XmlElement change_tag = null;
      if (this.data != null) {
        XmlDocument xml_data = new XmlDocument();
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data.Serialize(Encoding.UTF8))) {
          xml_data.Load(stream);
        }
        change_tag = xml_data.DocumentElement;
      }

      // Example: matched <VAGON a="1" b="2"/> with payload attributes {a} leaves <VAGON b="2"/>. A
      // payload with {a,b} removes the element.
      if (change_tag != null && change_tag.HasAttributes) {
        foreach(XmlAttribute attr in change_tag.Attributes) { 
          otpr_tag.RemoveAttribute(attr.Name);
        }
        if (!otpr_tag.HasAttributes) { 
          otpr_tag.ParentNode.RemoveChild(otpr_tag);
        }
      } else {
        otpr_tag.ParentNode.RemoveChild(otpr_tag);
      }

      return otpr;
    }

    /// <summary>
    /// This is the only Clone that accepts a null payload, and it keeps the payload null in the
    /// copy.
    /// </summary>
    internal override CorrectAction_v1_10 Clone() {
      var result = new DeleteAction_v1_10();
      result.target = this.target;
      if (this.data != null) {
        result.data = OTPR_v1_10.DeserializeTag(data.Serialize(Encoding.UTF8));
      }
      return result;
    }

  }// end-DeleteAction_v1_10

  public class UpdateAction_v1_10: CorrectAction_v1_10 {
    /// <summary>
    /// data must be non-null, otherwise Serialize is called on null.
    /// </summary>
    internal override CorrectAction_v1_10 Clone() {
      var result = new UpdateAction_v1_10();
      result.target = this.target;
      result.data = OTPR_v1_10.DeserializeTag(data.Serialize(Encoding.UTF8));
      return result;
    }

    /// <summary>
    /// Overwrites attributes of the single matched element, and of its direct children that share a
    /// local name with the payload's children. Attributes missing from the payload are kept.
    /// </summary>
    internal override XmlDocument Apply(XmlDocument otpr) {
      XmlNamespaceManager nm = new XmlNamespaceManager(otpr.NameTable);
      nm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);

      XmlNodeList nodes = otpr.SelectNodes(this.CorrectTarget(this.target), nm);

      // When nothing matches yet, the update becomes an insert with the same target. That insert
      // shares this action's data object rather than copying it.
      if (nodes.Count == 0) {
        InsertAction_v1_10 insert = new InsertAction_v1_10();
        insert.target = this.target;
        insert.data = this.data;
        return insert.Apply(otpr);
      } else if (nodes.Count != 1) {
        throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + this.target + "'");
      }

      XmlElement otpr_tag = (XmlElement)nodes.Item(0);

      XmlDocument xml_document = new XmlDocument();
      using (System.IO.MemoryStream stream = new System.IO.MemoryStream(this.data.Serialize(Encoding.UTF8))) {
        xml_document.Load(stream);
      }

      XmlElement change_tag = xml_document.DocumentElement;
      // Only one level below the matched element is updated. Grandchildren in the payload are
      // ignored, and so are payload children with no counterpart. Every payload child must be an
      // element, or the loop's cast throws.
      this.Apply(otpr, otpr_tag, change_tag);
      if (change_tag.HasChildNodes) { 
        foreach(XmlElement ch_tag in change_tag.ChildNodes) { 
          // The indexer returns the first child with this local name in the matched element's
          // namespace, so later siblings with the same name are never updated.
          XmlElement otpr_ch_tag = otpr_tag[ch_tag.LocalName, otpr_tag.NamespaceURI];
          if (otpr_ch_tag != null) {
            this.Apply(otpr, otpr_ch_tag, ch_tag);
          }
        }
      }
      return otpr; 
    }

    /// <summary>
    /// Copies each payload attribute onto the document element as a string value. The attribute is
    /// created by otpr_doc because XmlAttributeCollection.Append rejects nodes owned by another
    /// document.
    /// </summary>
    private void Apply(XmlDocument otpr_doc, XmlElement otpr_tag, XmlElement change_tag) { 
      if (change_tag.HasAttributes) { 
        foreach(XmlAttribute attr in change_tag.Attributes) { 
          // Removing first means the rewritten attribute ends up last in the element's attribute
          // order.
          otpr_tag.RemoveAttribute(attr.Name);
          XmlAttribute new_a = otpr_doc.CreateAttribute(attr.Name);
          new_a.Value = attr.Value;
          otpr_tag.Attributes.Append(new_a);
        }
      }
    }
    
  }// end-UpdateAction_v1_10

  /// <remarks/>
  public class InsertAction_v1_10: CorrectAction_v1_10 {
    /// <summary>
    /// data must be non-null, otherwise Serialize is called on null.
    /// </summary>
    internal override CorrectAction_v1_10 Clone() {
      var result = new InsertAction_v1_10();
      result.target = this.target;
      result.data = OTPR_v1_10.DeserializeTag(data.Serialize(Encoding.UTF8));
      return result;
    }

    /// <summary>
    /// Every step runs inside a catch that discards all exceptions. A missing or ambiguous parent,
    /// a null payload or a non-element child therefore returns the document without the insertion
    /// and without an error.
    /// </summary>
    internal override XmlDocument Apply(XmlDocument otpr) {
      try {
        XmlNamespaceManager nm = new XmlNamespaceManager(otpr.NameTable);
        nm.AddNamespace("target", otpr.DocumentElement.NamespaceURI);
        XmlNodeList nodes = otpr.SelectNodes(this.CorrectTarget(this.target), nm);

        XmlDocument new_doc = new XmlDocument();
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data.Serialize(Encoding.UTF8))) {
          new_doc.Load(stream);
        }

        XmlElement new_tag = new_doc.DocumentElement;
        // The copy is built in the root's namespace so that later prefixed paths can find it.
        XmlElement new_child_tag = otpr.CreateElement(new_tag.Name, otpr.DocumentElement.NamespaceURI);
        
        CopyTag(new_tag, new_child_tag, otpr);

        // A target equal to the root's name merges the payload's attributes into the root. The
        // copied subtree is then discarded, and the root is not replaced.
        if (this.target == otpr.DocumentElement.Name) { // если корневой тэг apply инсерта атрибуты применяются к корневому тэгу, не заменяя его
          if (new_tag.HasAttributes) {
            foreach (XmlAttribute attr in new_tag.Attributes) { 
              otpr.DocumentElement.RemoveAttribute(attr.Name);
              XmlAttribute new_a = otpr.CreateAttribute(attr.Name);
              new_a.Value = attr.Value;
              otpr.DocumentElement.Attributes.Append(new_a);
            }
          }
          return otpr;
        }

        // Example: "OTPR/VAGON/CONT" gives the parent "OTPR/VAGON". A target without any "/" gives
        // an empty parent path.
        String parent_target = this.GetParentTarget(this.target);

        XmlNodeList parent_nodes = otpr.SelectNodes(this.CorrectTarget(parent_target), nm);

        // The parent path must match exactly one node, so the branches below always see exactly
        // one parent.
        if (parent_nodes.Count != 1) {
          throw new Exception("не найден родительский тег, в который выполняется вставка.");
        }

        XmlNode parent_node = parent_nodes.Item(0);

        // With no existing node at the target, the new element is appended as the parent's last
        // child. Otherwise it goes before the first matching node and takes that node's position.
        if (nodes.Count == 0) { // вставка идет как child (так как позиция не определена)
          if (parent_nodes.Count == 0) {
            throw new Exception("Не возможно наложить изменения в документе: не найден XPath '" + parent_target + "'");
          } else if (parent_nodes.Count != 1) {
            throw new Exception("Не возможно наложить изменения в документе: не однозначность при поиске по XPath '" + parent_target + "'");
          }

          
          parent_node.AppendChild(new_child_tag);
        } else { // вставка по target
          parent_node.InsertBefore(new_child_tag, nodes.Item(0));
        }
      } catch(System.Exception) { 
      }
      return otpr;
    }

    /// <summary>
    /// Cuts the path at its last "/" and returns the part before it, or an empty string when there
    /// is no "/".
    /// </summary>
    private String GetParentTarget(string target){ 
      int idx = target.LastIndexOf('/');
      if (idx != -1) {
        return target.Substring(0, idx);
      }
      return "";
    }
    
    /// <summary>
    /// Recursively rebuilds the payload subtree with elements created by otpr, so that they can be
    /// attached to it. Only elements and attributes are copied. A text child fails the element cast
    /// and throws.
    /// </summary>
    private void CopyTag(XmlElement change_tag, XmlElement new_tag, XmlDocument otpr) { 
      CopyAttributes(change_tag, new_tag, otpr);
      foreach(XmlElement ch in change_tag.ChildNodes) { 
        XmlElement new_child_tag = otpr.CreateElement(ch.Name, otpr.DocumentElement.NamespaceURI);
        new_tag.AppendChild(new_child_tag);
        CopyTag(ch, new_child_tag, otpr);
      }
    }

    /// <summary>
    /// Attributes are created by the document that owns new_tag, here the target document, because
    /// Append rejects attributes owned by another document.
    /// </summary>
    private void CopyAttributes(XmlElement change_tag, XmlElement new_tag, XmlDocument new_doc) { 
      if (!change_tag.HasAttributes) { 
        return;
      }

      foreach(XmlAttribute attr in change_tag.Attributes) { 
        XmlAttribute new_attr = new_doc.CreateAttribute(attr.Name);
        new_attr.Value = attr.Value;
        new_tag.Attributes.Append(new_attr);
      }
    }

  }
}
