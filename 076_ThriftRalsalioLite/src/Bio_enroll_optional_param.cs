/*
 * Carries optional settings for an enrollment request: a list of Bio_async_event values, three
 * template formats, several boolean requirements, a security level, two ints Rfu1 and Rfu2, a
 * capture count, an acquisition threshold and an image category. Each property setter raises a
 * flag in __isset, and those flags alone decide what Write sends and what ToString shows, except
 * for the list, which is also skipped when null. Read decodes a Thrift struct by field id and
 * assigns through the same setters, so every field it receives ends up flagged just as if a caller
 * had set it. Enum values travel as I32, booleans as Bool and the capture count as one signed
 * byte.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

[Serializable]
public class Bio_enroll_optional_param : TBase
{
  /// <summary>
  /// The only reference-typed field here; Write and ToString skip it when it is null even if its
  /// flag is set.
  /// </summary>
  private List<Bio_async_event> _events;
  private Bio_template_type _bio1_template_format;
  private Bio_template_type _bio2_template_format;
  /// <summary>
  /// Boolean and enum fields have no null state, so false or an enum's zero value is still written
  /// whenever the flag is set, and omitted whenever it is not.
  /// </summary>
  private bool _require_best_images;
  private bool _require_latent;
  private Bio_sensor_security_level _security_level;
  private int _rfu1;
  private int _rfu2;
  private bool _require_bio_qualities;
  private bool _require_security_compatibility;
  /// <summary>
  /// Signed byte: holds -128 to 127 and is sent with WriteByte, so a capture count above 127 cannot
  /// be stored.
  /// </summary>
  private sbyte _nb_capture;
  private Bio_acquisition_threshold _acquisition_threshold;
  private Bio_image_category _image_category;
  private Bio_template_type _bio3_template_format;
  private bool _require_user_consent;

  /// <summary>
  /// The setter keeps the caller's list reference, so items added to that list later are included
  /// in the next Write; adding items does not raise the flag, only assigning the property does.
  /// </summary>
  public List<Bio_async_event> Events
  {
    get
    {
      return _events;
    }
    set
    {
      __isset.events = true;
      this._events = value;
    }
  }

  public Bio_template_type Bio1_template_format
  {
    get
    {
      return _bio1_template_format;
    }
    set
    {
      __isset.bio1_template_format = true;
      this._bio1_template_format = value;
    }
  }

  public Bio_template_type Bio2_template_format
  {
    get
    {
      return _bio2_template_format;
    }
    set
    {
      __isset.bio2_template_format = true;
      this._bio2_template_format = value;
    }
  }

  public bool Require_best_images
  {
    get
    {
      return _require_best_images;
    }
    set
    {
      __isset.require_best_images = true;
      this._require_best_images = value;
    }
  }

  public bool Require_latent
  {
    get
    {
      return _require_latent;
    }
    set
    {
      __isset.require_latent = true;
      this._require_latent = value;
    }
  }

  /// <summary>
  /// Sensor security level.
  /// </summary>
  public Bio_sensor_security_level Security_level
  {
    get
    {
      return _security_level;
    }
    set
    {
      __isset.security_level = true;
      this._security_level = value;
    }
  }

  public int Rfu1
  {
    get
    {
      return _rfu1;
    }
    set
    {
      __isset.rfu1 = true;
      this._rfu1 = value;
    }
  }

  public int Rfu2
  {
    get
    {
      return _rfu2;
    }
    set
    {
      __isset.rfu2 = true;
      this._rfu2 = value;
    }
  }

  public bool Require_bio_qualities
  {
    get
    {
      return _require_bio_qualities;
    }
    set
    {
      __isset.require_bio_qualities = true;
      this._require_bio_qualities = value;
    }
  }

  public bool Require_security_compatibility
  {
    get
    {
      return _require_security_compatibility;
    }
    set
    {
      __isset.require_security_compatibility = true;
      this._require_security_compatibility = value;
    }
  }

  /// <summary>
  /// Number of capture attempt.
  /// </summary>
  public sbyte Nb_capture
  {
    get
    {
      return _nb_capture;
    }
    set
    {
      __isset.nb_capture = true;
      this._nb_capture = value;
    }
  }

  public Bio_acquisition_threshold Acquisition_threshold
  {
    get
    {
      return _acquisition_threshold;
    }
    set
    {
      __isset.acquisition_threshold = true;
      this._acquisition_threshold = value;
    }
  }

  public Bio_image_category Image_category {
    get
    {
      return _image_category;
    }
    set
    {
      __isset.image_category = true;
      this._image_category = value;
    }
  }

  public Bio_template_type Bio3_template_format
  {
    get
    {
      return _bio3_template_format;
    }
    set
    {
      __isset.bio3_template_format = true;
      this._bio3_template_format = value;
    }
  }

  public bool Require_user_consent {
    get
    {
      return _require_user_consent;
    }
    set
    {
      __isset.require_user_consent = true;
      this._require_user_consent = value;
    }
  }


  /// <summary>
  /// Public flags: clearing one by hand removes that field from Write and ToString without changing
  /// its value. Because Isset is a struct, changing a copy of __isset has no effect on this object.
  /// </summary>
  public Isset __isset;
  [Serializable]
  public struct Isset 
  {
    public bool events;
    public bool bio1_template_format;
    public bool bio2_template_format;
    public bool require_best_images;
    public bool require_latent;
    public bool security_level;
    public bool rfu1;
    public bool rfu2;
    public bool require_bio_qualities;
    public bool require_security_compatibility;
    public bool nb_capture;
    public bool acquisition_threshold;
    public bool image_category;
    public bool bio3_template_format;
    public bool require_user_consent;
  }

  /// <summary>
  /// Loops over field headers until Stop, dispatching on ids 1 to 15. A matching id with the wrong
  /// wire type, and any other id, is skipped with TProtocolUtil.Skip so the reader stays aligned
  /// with the next header. Fields absent from the input keep their current value and flag, and a
  /// repeated id overwrites the earlier value.
  /// </summary>
  public void Read (TProtocol iprot)
  {
    // Raised before reading and lowered in finally, so the protocol's depth count stays balanced
    // even when decoding throws.
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.List) {
              {
                // Each occurrence of field 1 builds a new list, so a repeated field replaces the
                // earlier list rather than extending it, and a zero-length list on the wire yields
                // an empty, non-null list with its flag set.
                Events = new List<Bio_async_event>();
                TList _list6 = iprot.ReadListBegin();
                for( int _i7 = 0; _i7 < _list6.Count; ++_i7)
                {
                  Bio_async_event _elem8;
                  // The loop reads Count raw I32 values and casts each one; a C# enum cast accepts
                  // any int, so a number with no named member is kept as is, for example 99
                  // becomes (Bio_async_event)99. The same cast rule applies to every enum field
                  // read below.
                  _elem8 = (Bio_async_event)iprot.ReadI32();
                  Events.Add(_elem8);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              Bio1_template_format = (Bio_template_type)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              Bio2_template_format = (Bio_template_type)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Bool) {
              Require_best_images = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.Bool) {
              Require_latent = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 6:
            if (field.Type == TType.I32) {
              Security_level = (Bio_sensor_security_level)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 7:
            if (field.Type == TType.I32) {
              Rfu1 = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 8:
            if (field.Type == TType.I32) {
              Rfu2 = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 9:
            if (field.Type == TType.Bool) {
              Require_bio_qualities = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 10:
            if (field.Type == TType.Bool) {
              Require_security_compatibility = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 11:
            if (field.Type == TType.Byte) {
              // ReadByte returns a signed byte here, matching the sbyte property, so no conversion
              // or range check takes place.
              Nb_capture = iprot.ReadByte();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 12:
            if (field.Type == TType.I32) {
              Acquisition_threshold = (Bio_acquisition_threshold)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 13:
            if (field.Type == TType.I32) {
              Image_category = (Bio_image_category)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 14:
            if (field.Type == TType.I32) {
              Bio3_template_format = (Bio_template_type)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 15:
            if (field.Type == TType.Bool) {
              Require_user_consent = iprot.ReadBool();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
    }
    finally
    {
      iprot.DecrementRecursionDepth();
    }
  }

  /// <summary>
  /// Writes fields in id order 1 to 15 and ends with a Stop marker, which is what ends Read's loop
  /// on the receiving side. A field whose flag is clear produces no bytes at all, not even a
  /// default value.
  /// </summary>
  public void Write(TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      TStruct struc = new TStruct("Bio_enroll_optional_param");
      oprot.WriteStructBegin(struc);
      // One TField is reused for every field; each block must set Name, Type and ID before
      // WriteFieldBegin or it would carry the previous field's header.
      TField field = new TField();
      // Both checks matter: a list assigned as null still has its flag set, and Events.Count below
      // would throw on null.
      if (Events != null && __isset.events) {
        field.Name = "events";
        field.Type = TType.List;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        {
          // The header records element type I32 and the count taken before the loop, followed by
          // one I32 per element; for a three-item list that is a header with count 3 and three
          // values. The list must not be changed during Write, since List enumeration throws if it
          // is modified.
          oprot.WriteListBegin(new TList(TType.I32, Events.Count));
          foreach (Bio_async_event _iter9 in Events)
          {
            oprot.WriteI32((int)_iter9);
          }
          oprot.WriteListEnd();
        }
        oprot.WriteFieldEnd();
      }
      // Enum fields are cast to int for the wire with no range check, so a value that has no named
      // member is sent as its raw number.
      if (__isset.bio1_template_format) {
        field.Name = "bio1_template_format";
        field.Type = TType.I32;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Bio1_template_format);
        oprot.WriteFieldEnd();
      }
      if (__isset.bio2_template_format) {
        field.Name = "bio2_template_format";
        field.Type = TType.I32;
        field.ID = 3;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Bio2_template_format);
        oprot.WriteFieldEnd();
      }
      if (__isset.require_best_images) {
        field.Name = "require_best_images";
        field.Type = TType.Bool;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Require_best_images);
        oprot.WriteFieldEnd();
      }
      if (__isset.require_latent) {
        field.Name = "require_latent";
        field.Type = TType.Bool;
        field.ID = 5;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Require_latent);
        oprot.WriteFieldEnd();
      }
      if (__isset.security_level) {
        field.Name = "security_level";
        field.Type = TType.I32;
        field.ID = 6;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Security_level);
        oprot.WriteFieldEnd();
      }
      // Rfu1 and Rfu2 are plain ints sent with no cast; like the other value-type fields they go
      // out whenever flagged, even when 0.
      if (__isset.rfu1) {
        field.Name = "rfu1";
        field.Type = TType.I32;
        field.ID = 7;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Rfu1);
        oprot.WriteFieldEnd();
      }
      if (__isset.rfu2) {
        field.Name = "rfu2";
        field.Type = TType.I32;
        field.ID = 8;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(Rfu2);
        oprot.WriteFieldEnd();
      }
      if (__isset.require_bio_qualities) {
        field.Name = "require_bio_qualities";
        field.Type = TType.Bool;
        field.ID = 9;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Require_bio_qualities);
        oprot.WriteFieldEnd();
      }
      if (__isset.require_security_compatibility) {
        field.Name = "require_security_compatibility";
        field.Type = TType.Bool;
        field.ID = 10;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Require_security_compatibility);
        oprot.WriteFieldEnd();
      }
      // Example: Nb_capture = 3 writes field 11 as the single byte 3; a negative value such as -1
      // is also accepted by sbyte and written unchanged.
      if (__isset.nb_capture) {
        field.Name = "nb_capture";
        field.Type = TType.Byte;
        field.ID = 11;
        oprot.WriteFieldBegin(field);
        oprot.WriteByte(Nb_capture);
        oprot.WriteFieldEnd();
      }
      if (__isset.acquisition_threshold) {
        field.Name = "acquisition_threshold";
        field.Type = TType.I32;
        field.ID = 12;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Acquisition_threshold);
        oprot.WriteFieldEnd();
      }
      if (__isset.image_category) {
        field.Name = "image_category";
        field.Type = TType.I32;
        field.ID = 13;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Image_category);
        oprot.WriteFieldEnd();
      }
      if (__isset.bio3_template_format) {
        field.Name = "bio3_template_format";
        field.Type = TType.I32;
        field.ID = 14;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Bio3_template_format);
        oprot.WriteFieldEnd();
      }
      if (__isset.require_user_consent) {
        field.Name = "require_user_consent";
        field.Type = TType.Bool;
        field.ID = 15;
        oprot.WriteFieldBegin(field);
        oprot.WriteBool(Require_user_consent);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }
    finally
    {
      oprot.DecrementRecursionDepth();
    }
  }

  /// <summary>
  /// Appends only flagged fields, with __first putting ', ' between entries. Example: with only
  /// Require_latent = true and Nb_capture = 2 assigned, the result is
  /// Bio_enroll_optional_param(Require_latent: True, Nb_capture: 2). Enum fields print through the
  /// enum's own ToString, giving a member name or, for a value with no named member, the number.
  /// </summary>
  public override string ToString() {
    StringBuilder __sb = new StringBuilder("Bio_enroll_optional_param(");
    bool __first = true;
    if (Events != null && __isset.events) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Events: ");
      __sb.Append(Events);
    }
    if (__isset.bio1_template_format) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Bio1_template_format: ");
      __sb.Append(Bio1_template_format);
    }
    if (__isset.bio2_template_format) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Bio2_template_format: ");
      __sb.Append(Bio2_template_format);
    }
    if (__isset.require_best_images) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Require_best_images: ");
      __sb.Append(Require_best_images);
    }
    if (__isset.require_latent) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Require_latent: ");
      __sb.Append(Require_latent);
    }
    if (__isset.security_level) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Security_level: ");
      __sb.Append(Security_level);
    }
    if (__isset.rfu1) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Rfu1: ");
      __sb.Append(Rfu1);
    }
    if (__isset.rfu2) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Rfu2: ");
      __sb.Append(Rfu2);
    }
    if (__isset.require_bio_qualities) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Require_bio_qualities: ");
      __sb.Append(Require_bio_qualities);
    }
    if (__isset.require_security_compatibility) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Require_security_compatibility: ");
      __sb.Append(Require_security_compatibility);
    }
    if (__isset.nb_capture) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Nb_capture: ");
      __sb.Append(Nb_capture);
    }
    if (__isset.acquisition_threshold) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Acquisition_threshold: ");
      __sb.Append(Acquisition_threshold);
    }
    if (__isset.image_category) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Image_category: ");
      __sb.Append(Image_category);
    }
    if (__isset.bio3_template_format) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Bio3_template_format: ");
      __sb.Append(Bio3_template_format);
    }
    if (__isset.require_user_consent) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Require_user_consent: ");
      __sb.Append(Require_user_consent);
    }
    __sb.Append(")");
    return __sb.ToString();
  }

}
