/*
 * Drives one piece of a dismantlable assembly through three states, Assembled, InProgress and
 * Disassembled, advancing one step per OnDisassemble call. A drag (StartDrag, then DoDrag on each
 * move, then StopDrag) first frees the piece, then slides it along constrainDirection or turns it
 * about rotationDirection within limits, and reaching the limit or ending the drag can complete
 * removal. Impacts above collisionThreshold and OnExplode bypass dragging and free the piece at
 * once. Rigidbodies are created on demand through PrepRigidbody and removed again after a
 * disassembled piece has rested long enough. Listeners receive each state change and drag progress
 * through SendMessage.
 */
using UnityEngine;

public class Disassemble : MonoBehaviour {
  public bool canDisassemble = true;
  public DisassembleState disassembleState;
  public bool autoDisassemble = false;
  public Vector3 constrainDirection;
  public bool constrainMandatory = false;
  public float constrainDistance = 0.0f;
  public bool constrainTwoSided = false;
  public bool disassembleOnExceedConstraint = true;
  public Vector3 rotationDirection;
  public bool rotationMandatory = false;
  public float rotationAngle = 0.0f;
  public bool rotationTwoSided = false;
  public bool renableCollisionsOnDisassemble = true;
  public AudioClip disassembleSound;
  public AudioClip finishSound;
  public GameObject[] prerequisites = new GameObject[0];
  public GameObject[] listeners = new GameObject[0];
  public bool isExploded = false;
  public bool canExplode = true;
  public bool isOptional = false;
  public Disassemble redirectDrag = null;
  /// <summary>
  /// Infinity means no impact can ever exceed it, so collisions alone never trigger disassembly
  /// unless a finite value is set.
  /// </summary>
  public float collisionThreshold = Mathf.Infinity;
  /// <summary>
  /// Seconds a disassembled, sleeping piece keeps its rigidbody after its last wake-up before
  /// FixedUpdate removes it.
  /// </summary>
  public float rigidbodyDieTime = 10f;

  /// <summary>
  /// Linear travel accumulated over finished drags; StopDrag adds the last frame's offset, and
  /// DoDrag adds the current drag's offset on top of it.
  /// </summary>
  float distanceMoved = 0f;
  float contDistance;
  Vector3 originalPosition = Vector3.zero;
  Quaternion originalLocalRotation;
  float distanceRotated = 0f;
  Vector3 projected;
  /// <summary>
  /// Temporary object holding the pose at drag start, created in StartDrag and destroyed in
  /// StopDrag; while it exists, FixedUpdate keeps the rigidbody.
  /// </summary>
  Transform progressTransform;
  float contAngle;
  /// <summary>
  /// Projected grab direction that angles are measured from; Vector3.zero means a fresh start that
  /// also captures the base rotation, while Vector3.one means a later drag that only re-bases the
  /// direction.
  /// </summary>
  Vector3 originalRotation = Vector3.zero;
  Vector3 progressTouchPosition;

  Bomb lastBomb;
  float lastRigidbodyDieTime;
  /// <summary>
  /// Set while Pause holds this body kinematic for a child's drag, so saved velocities are not
  /// overwritten and collisions do not release the body early.
  /// </summary>
  bool rigidPaused = false;
  Vector3 rigidVelocity;
  Vector3 rigidAngularVelocity;

  protected void Start() {
    // Normalizing makes the dot product in DoDrag yield distance in world units and lets
    // ProjectOntoPlane subtract the normal component correctly.
    constrainDirection = constrainDirection.normalized;
    rotationDirection = rotationDirection.normalized;
    lastRigidbodyDieTime = Time.time;
  }

  protected void FixedUpdate() {
    if (disassembleState != DisassembleState.Disassembled && autoDisassemble && CanDisassemble()) {
      print("auto disassemble "+this);
      // Cleared first so the automatic removal happens only once.
      autoDisassemble = false;
      // Two calls are needed: the first takes Assembled to InProgress, the second InProgress to
      // Disassembled.
      OnDisassemble();
      OnDisassemble();
    }

    // Pieces that fall below a height of -10 are destroyed.
    if (transform.position.y < -10) {
      print("out of bounds destroy "+this);
      Destroy(gameObject);
    }
    
    // A disassembled piece that has come to rest, is not being dragged and has not been woken for
    // rigidbodyDieTime seconds gives up its rigidbody; only pieces with PrepRigidbody do so, since
    // that component can recreate the rigidbody later.
    if (disassembleState == DisassembleState.Disassembled && rigidbody && rigidbody.IsSleeping() && !progressTransform && Time.time - lastRigidbodyDieTime > rigidbodyDieTime) {
      PrepRigidbody prr = GetComponent<PrepRigidbody>();
      if (prr) {
        // Freeze flags are cleared so a rigidbody recreated later starts unconstrained.
        prr.freezePosition[0] = prr.freezePosition[1] = prr.freezePosition[2] = false;
        prr.freezeRotation[0] = prr.freezeRotation[1] = prr.freezeRotation[2] = false;
        Destroy(rigidbody);
      }
    }
  }
    
  protected void OnCollisionEnter(Collision collision) {
    bool hitSelf = false;
    // Only contacts on this object's own collider count; a contact on a child that has its own
    // Disassemble with a finite threshold is forwarded to that child, which then judges the impact
    // itself.
    foreach (ContactPoint contact in collision.contacts) {
      if (contact.thisCollider.gameObject == gameObject) {
        hitSelf = true;
        break;
      } else if (contact.thisCollider.transform.IsChildOf(transform)) {
        if (contact.thisCollider.gameObject.GetComponent<Disassemble>() != null && contact.thisCollider.gameObject.GetComponent<Disassemble>().collisionThreshold != Mathf.Infinity) {
          contact.thisCollider.gameObject.SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
          return;
        }
      }
    }

    if (!hitSelf) {
      return;
    }
    
    // Example: with collisionThreshold 5, a hit at relative speed 6 frees an intact piece in one
    // go through both state steps.
    float mag = collision.relativeVelocity.magnitude;
    if (mag > collisionThreshold && disassembleState != DisassembleState.Disassembled) {
      OnDisassemble();
      OnDisassemble();
    } else if (disassembleState == DisassembleState.Disassembled) {
      lastRigidbodyDieTime = Time.time;
      PrepRigidbody prr = GetComponent<PrepRigidbody>();
      if (prr && !rigidbody) {
        prr.CreateRigidbody();
      }
      if (!rigidPaused) {
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
      }
    }
  }
    
  protected void OnDestroy() {
    
  }
  
  public void OnExplode(Bomb bomb) {
    // A piece already exploded by a bomb ignores further blasts.
    if (lastBomb && isExploded) {
      return;
    }
    
    if (!canExplode) {
      return;
    }
    
    // When the parent is itself explodable, the parent handles the blast and passes it down to
    // detached children, so this piece waits for that call.
    if (transform.parent && transform.parent.GetComponent<Disassemble>() && transform.parent.GetComponent<Disassemble>().canExplode) {
      return;
    }
    
    lastBomb = bomb;
    isExploded = true;
    PrepRigidbody prr = GetComponent<PrepRigidbody>();
    if (prr && !rigidbody) {
      prr.CreateRigidbody();
    }
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    // Joints on this piece are removed so it flies free.
    Joint[] js = GetComponents<Joint>();
    foreach (Joint j in js) {
      Destroy(j);
    }
    
    // Children are collected first and reparented afterwards, because changing parents while
    // enumerating the transform would alter the enumeration.
    var remove = new System.Collections.Generic.List<Transform>();
    foreach (Transform child in transform) {
      // Only children that have or can create their own rigidbody are detached and exploded
      // recursively; the rest move with this piece.
      if (child.rigidbody || child.GetComponent<PrepRigidbody>()) {
        remove.Add(child);
      }
    }
    foreach (Transform child2 in remove) {
      child2.parent = null;
      Disassemble disas = child2.GetComponent<Disassemble>();
      Breakable brk = child2.GetComponent<Breakable>();
      if (disas) {
        disas.OnExplode(bomb);
      }
      if (brk) {
        brk.OnExplode(bomb);
      }
    }
    
    // Mesh colliders in the subtree are made convex, and box colliders are rebuilt with the same
    // size and center.
    if (collider is MeshCollider || collider is BoxCollider) {
      MeshCollider[] cols = GetComponentsInChildren<MeshCollider>();
      foreach (MeshCollider col in cols) {
        col.convex = true;
      }
      BoxCollider[] cols2 = GetComponentsInChildren<BoxCollider>();
      foreach (BoxCollider col in cols2) {
        Vector3 size = col.size;
        Vector3 center = col.center;
        GameObject go = col.gameObject;
        DestroyImmediate(col);
        BoxCollider col2 = go.AddComponent<BoxCollider>();
        col2.size = size;
        col2.center = center;
      }
    }

    rigidbody.interpolation = RigidbodyInterpolation.Extrapolate;
    // Scaling power by mass gives every piece the same acceleration from the same bomb, regardless
    // of its mass.
    rigidbody.AddExplosionForce(bomb.power * rigidbody.mass, bomb.explosionPos, bomb.radius, bomb.under);
    rigidbody.constraints = RigidbodyConstraints.None;
    
    // Exploding skips the InProgress step and goes straight to Disassembled.
    disassembleState = DisassembleState.Disassembled;
    foreach(GameObject listener in listeners) {
      if (listener) {
        listener.SendMessage("OnLinkedDisassemble", disassembleState, SendMessageOptions.DontRequireReceiver);
      }
    }
  }
  
  public DisassembleState GetDisassembleState() {
    return disassembleState;
  }
  
  public bool GetDisassembled() {
    return disassembleState == DisassembleState.Disassembled;
  }
  
  /// <summary>
  /// True only when this piece is not yet disassembled, canDisassemble is set, and every non-null
  /// prerequisite reports Disassembled; null entries impose no condition.
  /// </summary>
  public bool CanDisassemble() {
    bool can = !GetDisassembled() && canDisassemble;
    if (!can) {
      return can;
    }
    
    foreach (GameObject prerequisite in prerequisites) {
      if (prerequisite == null) 
        continue;
      
      if (!prerequisite.GetComponent<Disassemble>().GetDisassembled()) {
        can = false;
        break;
      }
    }
    
    return can;
  }
  
  /// <summary>
  /// Each call advances the state by one step, Assembled to InProgress or InProgress to
  /// Disassembled; a Disassembled piece is left unchanged.
  /// </summary>
  public void OnDisassemble() {
    if (disassembleState == DisassembleState.Assembled) {
      if (audio && disassembleSound) {
        print("play sound "+gameObject+" "+disassembleSound);
        audio.PlayOneShot(disassembleSound);
      }
      if (!rigidbody) {
        PrepRigidbody prr = GetComponent<PrepRigidbody>();
        if (prr) {
          prr.CreateRigidbody();
        }
      }
      // The piece must be dynamic before the drag moves it, since the loop below removes the
      // parent joints that held it.
      rigidbody.isKinematic = false;
      rigidbody.useGravity = true;
      if (transform.parent) {
        // Only parent joints attached to this body are removed; joints to sibling pieces stay.
        Joint[] s = transform.parent.GetComponents<Joint>();
        foreach (Joint joint in s) {
          if (joint.connectedBody == rigidbody) {
            Destroy(joint);
          }
        }
      }
      // A pure slide with no rotation limit freezes rotation so the piece cannot tumble off its
      // axis.
      if (constrainDistance > 0.0f && rotationAngle == 0.0f) {
        rigidbody.freezeRotation = true;
      }
      
      disassembleState = DisassembleState.InProgress;
      foreach(GameObject listener in listeners) {
        if (listener) {
          listener.SendMessage("OnLinkedDisassemble", disassembleState, SendMessageOptions.DontRequireReceiver);
        }
      }
    } else if (disassembleState == DisassembleState.InProgress) {
      if (audio && finishSound) {
        audio.PlayOneShot(finishSound);
      }
      // Detachment happens only under a parent that has or can create a rigidbody; SetConvex runs
      // before unparenting so it can still delegate to the parent.
      if (transform.parent) {
        PrepRigidbody parentPrr = transform.parent.GetComponent<PrepRigidbody>();
        if (transform.parent.rigidbody || parentPrr) {
          print("disconnect "+this+" from "+transform.parent);
          UnPauseParent();
          SetConvex();
          transform.parent = null;
        }
      }
      if (!rigidbody) {
        PrepRigidbody prr = GetComponent<PrepRigidbody>();
        if (prr) {
          prr.CreateRigidbody();
        }
      }
      if (rigidbody) {
        rigidbody.constraints = RigidbodyConstraints.None;
      }
      // Colliders made triggers during the drag become solid again, except on child pieces that
      // opted out with their own flag.
      if (renableCollisionsOnDisassemble) {
        Collider[] cols = GetComponentsInChildren<Collider>();
        foreach (Collider col in cols) {
          Disassemble disas = col.gameObject.GetComponent<Disassemble>();
          if (!disas || disas.renableCollisionsOnDisassemble) {
            col.isTrigger = false;
          }
        }
      }
      // Hinges are removed only on final release, so a hinged piece turns in place while
      // InProgress.
      HingeJoint[] h = GetComponents<HingeJoint>();
      foreach (HingeJoint hinge in h) {
        print("disconnect "+this+" hinge "+hinge);
        Destroy(hinge);
      }
      
      disassembleState = DisassembleState.Disassembled;
      SetGravity();
      // Stops the drag sound that StartDrag began.
      if (audio) {
        audio.Pause();
      }
      foreach(GameObject listener in listeners) {
        if (listener) {
          listener.SendMessage("OnLinkedDisassemble", disassembleState, SendMessageOptions.DontRequireReceiver);
        }
      }
    }
  }
  
  /// <summary>
  /// Requires a selected TouchAnim. A piece that can be freed, or is already loose, can always be
  /// dragged; a locked piece can be dragged only if it has a rotation or distance limit that does
  /// not release it, unless a Reconstrain's current constraint uses SameName.
  /// </summary>
  public bool CanDrag() {
    TouchAnim anim = GetComponent<TouchAnim>();
    if (anim && anim.GetSelected()) {
      if (CanDisassemble() || GetDisassembled()) {
        return true;
      } else {
        if (!CanDisassemble()) {
          // can drag reconstrain pieces
          Reconstrain rec = GetComponent<Reconstrain>();
          if (rec != null && rec.GetCurrentConstraint() != null && rec.GetCurrentConstraint().constrainCondition == ConstraintCondition.SameName) {
            return false;
          }
        }
        if (!disassembleOnExceedConstraint) {
          if (rotationAngle != 0.0f || constrainDistance != 0.0f) {
            return true;
          }
        }
      }
    }
    return false;
  }

  /// <summary>
  /// Returns false without side effects when dragging is not allowed. Otherwise it snapshots the
  /// pose and touch point, makes the body dynamic, and advances an Assembled piece to InProgress;
  /// DoDrag measures everything relative to this snapshot.
  /// </summary>
  public bool StartDrag(Vector3 springPos) {
    if (!CanDrag()) {
      print("Can't drag "+this);
      return false;
    }
    
    print("Start dragging, state: "+disassembleState);
    
    if (!progressTransform) {
      progressTransform = new GameObject("Progress Transform").transform;
    }
    progressTransform.position = transform.position;
    progressTransform.rotation = transform.rotation;
    progressTouchPosition = springPos;
    
    if (audio && disassembleState != DisassembleState.Disassembled) {
      audio.Play();
    }
    
    PrepRigidbody prr = gameObject.GetComponent<PrepRigidbody>();
    if (prr && !rigidbody) {
      prr.CreateRigidbody();
      rigidbody.isKinematic = false;
      rigidbody.useGravity = true;
    }
    
    // For mandatory motion under a physical parent, this piece's colliders become triggers so they
    // do not push the parent, and the nearest ancestor rigidbody is frozen until the drag ends.
    if (constrainMandatory || rotationMandatory) {
      if (transform.parent) {
        Rigidbody parentRigid = transform.parent.GetComponent<Rigidbody>();
        PrepRigidbody parentPrr = transform.parent.GetComponent<PrepRigidbody>();
        if (parentRigid || parentPrr) {
          Collider[] colliders = GetComponentsInChildren<Collider>();
          foreach (Collider col in colliders) {
            col.isTrigger = true;
          }
        }
        PauseParent();
      }
    }
    
    if (disassembleState == DisassembleState.Assembled) {
      OnDisassemble();
    }

    foreach(GameObject listener in listeners) {
      if (listener) {
        listener.SendMessage("OnDragStart", null, SendMessageOptions.DontRequireReceiver);
      }
    }

    return true;
  }
  
  /// <summary>
  /// Does nothing unless the piece is InProgress; a linear limit and a rotation limit can both
  /// apply in the same call.
  /// </summary>
  public void DoDrag(Vector3 springPos) {
    if (disassembleState == DisassembleState.InProgress) {
      // constraint is linear
      if (constrainDistance > 0.0f) {
        float min;
        if (constrainTwoSided) {
          min = -constrainDistance;
        } else {
          min = 0.0f;
        }
        float max = constrainDistance;
        Vector3 constrainVector = transform.TransformDirection(constrainDirection);
        // The first call after a reset only records the start and moves nothing; later calls
        // measure the finger's travel along the axis.
        if (originalPosition == Vector3.zero) {
          originalPosition = progressTouchPosition;
          distanceMoved = 0.0f;
        } else {
          // find the component of your movement vector that is aligned with constrainVector
          contDistance = Vector3.Dot(springPos-progressTouchPosition, constrainVector);
          // Example: constrainDistance 2, one-sided, distanceMoved 0.5 and a drag component of 3
          // give d 3.5, clamped to 2, so the piece sits 1.5 units from the drag start, and
          // reaching the limit releases it.
          float d = distanceMoved + contDistance;
          d = Mathf.Clamp(d, Mathf.Min(min, max), Mathf.Max(min, max));
          if (Mathf.Abs(d) > 0.0f) {
            print("moved: "+d);
          }
          // contDistance is reduced to the clamped part so StopDrag adds only the travel actually
          // made.
          contDistance = d-distanceMoved;
          transform.position = contDistance*constrainVector + progressTransform.position;
          Debug.DrawLine(originalPosition, progressTransform.position, Color.red);
          Debug.DrawLine(progressTransform.position, transform.position, Color.green);
          if (Mathf.Abs(d) >= constrainDistance && disassembleOnExceedConstraint) {
            OnDisassemble();
          }
          foreach(GameObject listener in listeners) {
            if (listener) {
              listener.SendMessage("OnLinkedMovement", d, SendMessageOptions.DontRequireReceiver);
            }
          }
        }
      }
      // rotationAngle may be negative; the Min and Max in the clamp below then give, for -90
      // one-sided, the range -90 to 0.
      if (Mathf.Abs(rotationAngle) > 0.0f) {
        float min;
        if (rotationTwoSided) {
          min = -rotationAngle;
        } else {
          min = 0.0f;
        }
        float max = rotationAngle;
        Vector3 rotateAroundVector = progressTransform.TransformDirection(rotationDirection);
        // The finger offset is taken into the drag-start local frame and flattened onto the
        // rotation plane, so only its direction around the axis matters.
        projected = springPos - progressTransform.position;
        projected = progressTransform.InverseTransformDirection(projected);
        projected = ProjectOntoPlane(projected, rotationDirection);
        Debug.DrawLine(progressTransform.position, progressTransform.position + rotateAroundVector, Color.red);
        Debug.DrawLine(progressTransform.position, progressTransform.position + progressTransform.TransformDirection(projected), new Color(1.0f, 0.8f, 0.4f));
        Debug.DrawLine(progressTransform.position, progressTransform.position + progressTransform.TransformDirection(originalRotation), new Color(1.0f, 0.5f, 0.8f));
        if (originalRotation == Vector3.zero) {
          originalRotation = projected;
          originalLocalRotation = transform.localRotation;
          distanceRotated = 0.0f;
        } else if (originalRotation == Vector3.one) {
          originalRotation = projected;
        } else {
          contAngle = ContAngle(originalRotation, projected, rotationDirection);
          // ContAngle returns 0 to 360; angles past 180 are shifted, so 330 becomes -30.
          if (Mathf.Abs(contAngle) > 180.0f) {
            contAngle -= 360.0f;
          }
          float f = distanceRotated + contAngle;
          // A turn of over 90 degrees in one frame re-bases the reference direction and banks the
          // angle, so later frames measure small steps; f was already computed with the full
          // angle.
          if (Mathf.Abs(contAngle) > 90.0f) {
            // error correction, can go negative!
            originalRotation = projected;
            distanceRotated += contAngle;
            contAngle = 0.0f;
          }
          f = Mathf.Clamp(f, Mathf.Min(min, max), Mathf.Max(min, max));
          // The turn is applied from the rotation captured at the first measured frame, so the
          // accumulated angle f replaces, rather than adds to, the current rotation.
          transform.localRotation = originalLocalRotation * Quaternion.AngleAxis(f, rotationDirection);
          if (Mathf.Abs(f) >= Mathf.Abs(rotationAngle) && disassembleOnExceedConstraint) {
            OnDisassemble();
          }
          foreach(GameObject listener in listeners) {
            if (listener) {
              listener.SendMessage("OnLinkedRotation", f, SendMessageOptions.DontRequireReceiver);
            }
          }
        }
      }
    }
  }
  
  /// <summary>
  /// Banks the last frame's offsets into the totals and marks the rotation reference with
  /// Vector3.one so the next drag continues from the same base.
  /// </summary>
  public void StopDrag() {
    print("Stop dragging, state: "+disassembleState);
    originalRotation = Vector3.one;
    distanceRotated += contAngle;
    distanceMoved += contDistance;
    if (audio) {
      audio.Pause();
    }
    if (disassembleOnExceedConstraint) {
      // Reads as (constrainMandatory and limit reached) or not constrainMandatory; with neither
      // flag mandatory, every drag end advances the state one step.
      if (constrainMandatory && Mathf.Abs(distanceMoved) >= constrainDistance || !constrainMandatory) {
        if (rotationMandatory && Mathf.Abs(distanceRotated) >= Mathf.Abs(rotationAngle) || !rotationMandatory) {
          OnDisassemble();
          SetConvex();
        }
      }
    }
    // A piece still InProgress drops its rigidbody if PrepRigidbody can recreate it, so it stays
    // where it was left; it also becomes solid again and releases the paused parent.
    if (disassembleState == DisassembleState.InProgress) {
      PrepRigidbody prr = gameObject.GetComponent<PrepRigidbody>();
      if (prr && rigidbody) {
        Destroy(rigidbody);
      }
      if (renableCollisionsOnDisassemble) {
        Collider[] cols = GetComponentsInChildren<Collider>();
        foreach (Collider col in cols) {
          Disassemble disas = col.gameObject.GetComponent<Disassemble>();
          if (!disas || disas.renableCollisionsOnDisassemble) {
            col.isTrigger = false;
          }
        }
      }
      if (constrainMandatory || rotationMandatory) {
        if (transform.parent) {
          UnPauseParent();
        }
      }
    }

    if (progressTransform) {
      Destroy(progressTransform.gameObject);
      progressTransform = null;
    }
    foreach(GameObject listener in listeners) {
      if (listener) {
        listener.SendMessage("OnDragStop", null, SendMessageOptions.DontRequireReceiver);
      }
    }
  }
  
  /// <summary>
  /// Zero forces the next DoDrag to capture a fresh direction and base rotation.
  /// </summary>
  public void ResetProgressRotation() {
    print("reset rotation");
    originalRotation = Vector3.zero;
  }
  
  /// <summary>
  /// Also resets the linear start and moves the drag snapshot to the current pose, so measurement
  /// restarts from here.
  /// </summary>
  public void ResetProgressTransform() {
    originalRotation = Vector3.zero;
    originalPosition = Vector3.zero;
    if (progressTransform) {
      progressTransform.position = transform.position;
      progressTransform.rotation = transform.rotation;
    }
  }
  
  /// <summary>
  /// When the parent is a Disassemble with a mesh or box collider, the call climbs to it, so
  /// conversion runs from the highest such ancestor over its whole subtree.
  /// </summary>
  public void SetConvex() {
    Disassemble disasParent = null;
    MeshCollider meshParent = null;
    BoxCollider boxParent = null;
    MeshCollider myMesh = GetComponent<MeshCollider>();
    BoxCollider myBox = GetComponent<BoxCollider>();
    
    if (transform.parent) {
      disasParent = transform.parent.GetComponent<Disassemble>();
      meshParent = transform.parent.GetComponent<MeshCollider>();
      boxParent = transform.parent.GetComponent<BoxCollider>();
    }

    if (disasParent != null && (meshParent != null || boxParent != null)) {
      disasParent.SetConvex();
    } else if (myMesh || myBox) {
      print("set "+this+" convex");
      MeshCollider[] cols = GetComponentsInChildren<MeshCollider>();
      foreach (MeshCollider col in cols) {
        col.convex = true;
      }
      
      BoxCollider[] cols2 = GetComponentsInChildren<BoxCollider>();
      foreach (BoxCollider col in cols2) {
        Vector3 size = col.size;
        Vector3 center = col.center;
        bool trig = col.isTrigger;
        GameObject go = col.gameObject;
        // The collider is destroyed immediately so GetComponent sees the current state; if the
        // object still has another box collider, no replacement is added.
        DestroyImmediate(col);
        BoxCollider col2 = go.GetComponent<BoxCollider>();
        if (!col2) {
          col2 = go.AddComponent<BoxCollider>();
          col2.size = size;
          col2.center = center;
          col2.isTrigger = trig;
        }
      }
    }
  }
  
  /// <summary>
  /// Includes only completed drags; the current drag's offset is added at StopDrag.
  /// </summary>
  public float GetDistanceMoved() {
    return distanceMoved;
  }
  
  /// <summary>
  /// Restarts the rest timer so FixedUpdate keeps the rigidbody for another rigidbodyDieTime
  /// seconds.
  /// </summary>
  public void WakeUp() {
    lastRigidbodyDieTime = Time.time;
  }

  // Pauses the first parent rigidbody in the hierarchy
  void PauseParent() {
    if (transform.parent) {
      Rigidbody parentRigid = transform.parent.GetComponent<Rigidbody>();
      Transform thisTransform = transform.parent;
      // The search stops at the first ancestor with a Rigidbody; only a Disassemble on that
      // ancestor is paused.
      while (!parentRigid && thisTransform.parent) {
        parentRigid = thisTransform.parent.GetComponent<Rigidbody>();
        thisTransform = thisTransform.parent;
      }
      if (parentRigid) {
        Disassemble disas = parentRigid.gameObject.GetComponent<Disassemble>();
        if (disas) {
          disas.Pause();
        }
      }
    }
  }
  
  // Unpauses the first parent rigidbody in the hierarchy
  void UnPauseParent() {
    if (transform.parent) {
      Rigidbody parentRigid = transform.parent.GetComponent<Rigidbody>();
      Transform thisTransform = transform.parent;
      while (!parentRigid && thisTransform.parent) {
        parentRigid = thisTransform.parent.GetComponent<Rigidbody>();
        thisTransform = thisTransform.parent;
      }
      if (parentRigid) {
        Disassemble disas = parentRigid.gameObject.GetComponent<Disassemble>();
        if (disas) {
          disas.UnPause();
        }
      }
    }
  }
  
  void Pause() {
    // Velocities are saved only on the first pause of a dynamic body, so repeated calls keep the
    // original values for UnPause.
    if (rigidbody && !rigidbody.isKinematic && !rigidPaused) {
      print(gameObject+" pause physics");
      rigidVelocity = rigidbody.velocity;
      rigidAngularVelocity = rigidbody.angularVelocity;
      rigidbody.isKinematic = true;
      rigidPaused = true;
    }
  }
  
  void UnPause() {
    // Restores the saved velocities and wakes the body so it resumes moving as before the pause.
    if (rigidbody && rigidbody.isKinematic && rigidPaused) {
      print(gameObject+" unpause physics");
      rigidbody.isKinematic = false;
      rigidbody.velocity = rigidVelocity;
      rigidbody.angularVelocity = rigidAngularVelocity;
      rigidbody.WakeUp();
      rigidVelocity = Vector3.zero;
      rigidAngularVelocity = Vector3.zero;
      rigidPaused = false;
    }
  }
  
  /// <summary>
  /// All rigidbodies below this piece lose their constraints and fall with it.
  /// </summary>
  void SetGravity() {
    rigidbody.isKinematic = false;
    rigidbody.useGravity = true;
    Rigidbody[] rigids = GetComponentsInChildren<Rigidbody>();
    foreach (Rigidbody rigid in rigids) {
      rigid.isKinematic = false;
      rigid.useGravity = true;
      rigid.constraints = RigidbodyConstraints.None;
    }
  }

  // project the vector "project" onto the plane defined by the normal "plane".
  // This plane passes through point (0,0,0).
  Vector3 ProjectOntoPlane(Vector3 project, Vector3 plane) {
    // Correct only for a unit normal; rotationDirection is normalized in Start.
    return project - Vector3.Dot(project, plane) * plane;
  }

  // Gets the *KEY* difference between two vectors.
  // In other words if you translate fwd by this amount, you should get targetDir
  float ContAngle(Vector3 fwd, Vector3 targetDir, Vector3 upDir) {
    // Vector3.Angle is unsigned, 0 to 180; a turn in the negative sense about upDir becomes 360
    // minus it, so 30 that way yields 330.
    float ang = Vector3.Angle(fwd, targetDir);
    if (AngleDir(fwd, targetDir, upDir) == -1f) {
      return 360 - ang;
    }
    return ang;
  }
  
  float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
    Vector3 perp = Vector3.Cross(fwd, targetDir);
    float dir = Vector3.Dot(perp, up);

    // The sign of the cross product along up tells which way fwd turns to reach targetDir; zero
    // when the vectors are parallel or their cross product is perpendicular to up.
    if (dir > 0.0) {
      return 1f;
    } else if (dir < 0.0) {
      return -1f;
    } else {
      return 0f;
    }
  }

  protected void OnDrawGizmosSelected() {
    if (constrainDirection != Vector3.zero) {
      Gizmos.color = new Color(1.0f, 0.5f, 0.0f);
      // Normalized again because the gizmo can draw in the editor before Start runs.
      Gizmos.DrawRay(transform.position, constrainDistance*transform.TransformDirection(constrainDirection).normalized);
    }
  }
}
