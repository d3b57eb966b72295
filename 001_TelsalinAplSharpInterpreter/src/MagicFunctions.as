⍝ The magic functions: APL that MagicFunctions interprets when it is first used, in a space
⍝ that already holds its helpers (IsFunction, Throw and the error kinds, NumericScalarDyadic ...).
⍝ Index origin is 0. A definition may use the C# primitives and earlier definitions, never the
⍝ glyph that leads back to itself. ⍺ IsFunction 0 is 1 when a procedure is called monadically.

⍝ Helpers on vectors, written without the magic glyphs
Rk←{↑⍴⍴⍵}
Len←{↑⍴⍵}
DropFirst←{0=Len ⍵:⍵ ⋄ ⍵[1+⍳¯1+Len ⍵]}
DropLast←{0=Len ⍵:⍵ ⋄ ⍵[⍳¯1+Len ⍵]}
Last←{⍵[¯1+Len ⍵]}
Prod←{0=Len ⍵:1 ⋄ (↑⍵)×Prod DropFirst ⍵}
⍝ The major cells of ⍵ as a vector of items, each of the shape given on the left
Cells←{s←⍺ ⋄ n←Prod ((Rk ⍵)-Len s)↑⍴⍵ ⋄ M←(n,Prod s)⍴⍵ ⋄ {s⍴(,M[⍵;])}¨⍳n}
⍝ The identity element of f, the reduction of an empty axis
Identity←{⍺ {f} ⍵ → c←↑f OperandToCharVec 0
  ∨/c='+-|∨<>≠': 0
  ∨/c='×÷!*∧^=≤≥': 1
  Throw DomainError}

⍝ f/ and f⌿: right to left along the last and the first axis
ReduceFirst←{⍺ {f} ⍵ →
  0=Rk ⍵: ⍵
  n←↑⍴⍵ ⋄ s←DropFirst ⍴⍵
  n=0: s⍴f Identity 0
  R←(n,Prod s)⍴⍵
  s⍴(R[n-1;]) {⍵<0:⍺ ⋄ (R[⍵;] f¨ ⍺) ∇ ⍵-1} n-2}
Reduce←{⍺ {f} ⍵ → 0=Rk ⍵: ⍵ ⋄ ⍉ f ReduceFirst ⍉⍵}

⍝ f\ and f⍀: each prefix reduced
ScanFirst←{⍺ {f} ⍵ →
  0=Rk ⍵: ⍵
  n←↑⍴⍵ ⋄ s←DropFirst ⍴⍵
  n=0: ⍵
  R←(n,Prod s)⍴⍵
  (⍴⍵)⍴Mix {f ReduceFirst ((⍵+1),Prod s)⍴R}¨⍳n}
Scan←{⍺ {f} ⍵ → 0=Rk ⍵: ⍵ ⋄ ⍉ f ScanFirst ⍉⍵}

⍝ ∘.f: every pair, shape (⍴⍺),⍴⍵
OuterProduct←{⍺ {f} ⍵ →
  a←,⍺ ⋄ b←,⍵ ⋄ n←Len a ⋄ m←Len b
  ((⍴⍺),⍴⍵)⍴(,⍉(m,n)⍴a) f¨ (n×m)⍴b}

⍝ f.g: f reduces g along the last axis of ⍺ and the first of ⍵
InnerProduct←{⍺ {f g} ⍵ →
  (0=Rk ⍺)∧0=Rk ⍵: ⍺ g ⍵
  a←⍺ {0=Rk ⍺: (↑⍴⍵)⍴⍺ ⋄ ⍺} ⍵ ⋄ b←⍵ {0=Rk ⍺: (Last ⍴⍵)⍴⍺ ⋄ ⍺} a
  n←Last ⍴a ⋄ sa←DropLast ⍴a ⋄ sb←DropFirst ⍴b
  n≠↑⍴b: Throw LengthError
  A←((Prod sa),n)⍴a ⋄ B←((↑⍴b),Prod sb)⍴b
  rows←{A[⍵;]}¨⍳Prod sa ⋄ cols←{B[;⍵]}¨⍳Prod sb
  (sa,sb)⍴rows ∘.{f/⍺ g ⍵} cols}

⍝ f⍨: the arguments swapped, or ⍵ on both sides
Commute←{⍺ {f} ⍵ → ⍺ IsFunction 0: ⍵ f ⍵ ⋄ ⍵ f ⍺}

⍝ f∘g: an array operand is bound as that side's argument
Compose←{⍺ {f g} ⍵ →
  ~f IsFunction 0: f g ⍵
  ~g IsFunction 0: ⍵ f g
  ⍺ f g ⍵}

⍝ f⍣n: f applied n times; f⍣g: f applied until (f ⍵) g ⍵
PowerOp←{⍺ {f g} ⍵ → a←⍺
  g IsFunction 0: {z←a f ⍵ ⋄ z g ⍵: z ⋄ ∇ z} ⍵
  g<0: Throw DomainError
  g {⍺=0: ⍵ ⋄ (⍺-1) ∇ a f ⍵} ⍵}

⍝ f⍤k: f applied to the rank-k cells, the results put together in the frame
Rank←{⍺ {f k} ⍵ →
  CellRank←{r←Rk ⍵ ⋄ 0>⍺: 0⌈r+⍺ ⋄ ⍺⌊r}
  Frame←{((Len ⍴⍵)-⍺)↑⍴⍵}
  kk←⌽3⍴⌽,k
  ⍺ IsFunction 0: ⍵ {c←kk[0] CellRank ⍵ ⋄ Mix (c Frame ⍵)⍴{f ⍵}¨((-c)↑⍴⍵) Cells ⍵} ⍵
  cl←kk[1] CellRank ⍺ ⋄ cr←kk[2] CellRank ⍵
  fl←cl Frame ⍺ ⋄ fr←cr Frame ⍵
  L←((-cl)↑⍴⍺) Cells ⍺ ⋄ R←((-cr)↑⍴⍵) Cells ⍵
  0=Len fl: Mix fr⍴(⊂↑L) {⍺ f ⍵}¨ R
  0=Len fr: Mix fl⍴L {⍺ f ⍵}¨ ⊂↑R
  fl≢fr: Throw LengthError
  Mix fl⍴L {⍺ f ⍵}¨ R}

⍝ f applied to each pair of simple items, extending scalars, into nested arrays
ScalarPervade←{⍺ {f} ⍵ →
  ⍺ IsFunction 0: {0=≡⍵: f ⍵ ⋄ ∇¨⍵} ⍵
  ⍺ {(0=≡⍺)∧0=≡⍵: ⍺ f ⍵ ⋄ ⍺ ∇¨ ⍵} ⍵}

⍝ Structure and selection. Where a glyph has no monadic form, its monadic call is a syntax error.
Prototype←{↑0⍴,⍵}
⍝ ⍵ given rank ⍺ at least, by leading axes of length 1
AtLeastRank←{(Rk ⍵)≥⍺: ⍵ ⋄ (((⍺-Rk ⍵)⍴1),⍴⍵)⍴⍵}
⍝ A single major cell repeated to ⍺ cells; any other ⍵ as it is
Spread←{(1=↑⍴⍵)∧⍺≠1: (⍺,DropFirst ⍴⍵)⍴⍵ ⋄ ⍵}
⍝ ⍺ items taken along the first axis: from the front when ⍺≥0, from the back when ⍺<0
TakeFirst←{n←↑⍴⍵ ⋄ s←DropFirst ⍴⍵ ⋄ m←Prod s ⋄ R←(n,m)⍴⍵ ⋄ a←|⍺ ⋄ k←a⌊n
  fill←((a-k),m)⍴⊂Prototype ⍵
  ⍺≥0: (a,s)⍴(,R[⍳k;]),,fill
  (a,s)⍴(,fill),,R[(n-k)+⍳k;]}
⍝ Each axis in turn comes first, taken, and is turned to the back
Take←{⍺ IsFunction 0: Throw SyntaxError
  1<Rk ⍺: Throw RankError
  t←,⍺ ⋄ x←(Len t) AtLeastRank ⍵ ⋄ r←Rk x
  t←t,(Len t) {⍺=0: ⍵ ⋄ (⍺-1) ∇ DropFirst ⍵} ⍴x
  p←(r-1),⍳r-1
  x {⍵=r: ⍺ ⋄ (p⍉t[⍵] TakeFirst ⍺) ∇ ⍵+1} 0}
Drop←{⍺ IsFunction 0: Throw SyntaxError
  1<Rk ⍺: Throw RankError
  d←,⍺ ⋄ x←(Len d) AtLeastRank ⍵
  ((0⌈((Len d)↑⍴x)-|d)×(d<0)-d≥0)↑x}

⍝ ⊃: monadic disclose, every item padded to the largest; dyadic pick, one level an item of ⍺
Mix←{2>≡⍵: ⍵
  items←,⍵ ⋄ r←↑⌈/{Rk ⍵}¨items
  items←{r AtLeastRank ⍵}¨items
  s←↑⌈/{⍴⍵}¨items
  ((⍴⍵),s)⍴↑,/{,s↑⍵}¨items}
PickOne←{i←,⍺
  (Len i)≠Rk ⍵: Throw RankError
  ∨/(i<0)∨i≥⍴⍵: Throw IndexError
  ↑(,⍵)[(⍴⍵)⊥i]}
Pick←{⍺ IsFunction 0: Mix ⍵
  1<Rk ⍺: Throw RankError
  (,⍺) {0=Len ⍺: ⍵ ⋄ (DropFirst ⍺) ∇ (↑⍺) PickOne ⍵} ⍵}

⍝ ∊: monadic enlist; dyadic membership
MemberOf←{⍺ IsFunction 0: {2>≡⍵: ,⍵ ⋄ 0=Len ,⍵: ⍬ ⋄ ↑,/∇¨,⍵} ⍵
  b←,⍵ ⋄ (⍴⍺)⍴{∨/(⊂⍵)≡¨b}¨,⍺}

⍝ Dyadic ⍳: the index of the first item of ⍺ that matches, or the length of ⍺
IndexOf←{⍺ IsFunction 0: Throw SyntaxError
  1<Rk ⍺: Throw RankError
  a←,⍺ ⋄ n←Len a ⋄ (⍴⍵)⍴{↑(((⊂⍵)≡¨a)/⍳n),n}¨,⍵}

⍝ ⍪: monadic table; dyadic join along the first axis
JoinFirst←{⍺ IsFunction 0: ((↑(⍴⍵),1),Prod DropFirst ⍴⍵)⍴⍵
  a←⍺ ⋄ b←⍵
  a←(Rk b) {(⍺=1+Rk ⍵)∧0<Rk ⍵: (1,⍴⍵)⍴⍵ ⋄ ⍵} a
  b←(Rk a) {(⍺=1+Rk ⍵)∧0<Rk ⍵: (1,⍴⍵)⍴⍵ ⋄ ⍵} b
  ⍉(⍉a),⍉b}

⍝ ⌽ and ⊖: monadic reverse; dyadic rotate, along the last and the first axis
RotateFirst←{0=Rk ⍵: ⍵
  n←↑⍴⍵ ⋄ s←DropFirst ⍴⍵ ⋄ m←Prod s
  0=n×m: ⍵
  ⍺ IsFunction 0: (⍴⍵)⍴(,⍵)[,(m×⍉(m,n)⍴(n-1)-⍳n)+(n,m)⍴⍳m]
  k←,⍺
  (1≠Len k)∧m≠Len k: Throw LengthError
  (⍴⍵)⍴(,⍵)[,(m×n|(⍳n)∘.+m⍴k)+(n,m)⍴⍳m]}
Rotate←{⍺ IsFunction 0: ⍉ RotateFirst ⍉⍵ ⋄ ⍉ (⍉⍺) RotateFirst ⍉⍵}

⍝ ⍺/ and ⍺⌿: each item repeated ⍺ times, along the last and the first axis
ReplicateFirst←{⍺ IsFunction 0: Throw SyntaxError
  c←,⍺ ⋄ x←1 AtLeastRank ⍵
  x←(Len c) Spread x
  n←↑⍴x ⋄ s←DropFirst ⍴x ⋄ m←Prod s
  c←n Spread c
  n≠Len c: Throw LengthError
  ∨/(c<0)∨c≠⌊c: Throw DomainError
  i←↑,/(⊂⍬),c {⍺⍴⍵}¨⍳n
  R←(n,m)⍴x ⋄ ((Len i),s)⍴,R[i;]}
Replicate←{⍺ IsFunction 0: Throw SyntaxError ⋄ ⍉ ⍺ ReplicateFirst ⍉ 1 AtLeastRank ⍵}

⍝ ⍺\ and ⍺⍀: a fill item where ⍺ is 0, the next item where it is 1
ExpandFirst←{⍺ IsFunction 0: Throw SyntaxError
  b←,⍺ ⋄ ∨/(b≠0)∧b≠1: Throw DomainError
  x←1 AtLeastRank ⍵ ⋄ k←+/b
  x←k Spread x
  n←↑⍴x ⋄ s←DropFirst ⍴x ⋄ m←Prod s
  n≠k: Throw LengthError
  R←((n+1),m)⍴(,x),m⍴⊂Prototype x
  i←(b×(+\b)-1)+n×~b
  ((Len b),s)⍴,R[i;]}
Expand←{⍺ IsFunction 0: Throw SyntaxError ⋄ ⍉ ⍺ ExpandFirst ⍉ 1 AtLeastRank ⍵}

⍝ Dyadic ⊂: a new item where ⍺ rises; items where ⍺ is 0 are left out
Partition←{1≠Rk ⍵: Throw RankError
  a←(Len ⍵) Spread ,⍺
  (Len a)≠Len ⍵: Throw LengthError
  ids←+\a>(0,DropLast a) ⋄ keep←a>0 ⋄ v←⍵
  {(keep∧ids=⍵)/v}¨1+⍳↑⌈/0,ids}

⍝ ⌷: the item, or the cell, at the indices of ⍺
Index←{⍺ IsFunction 0: Throw SyntaxError
  i←,⍺ ⋄ k←Len i ⋄ s←⍴⍵
  k>Len s: Throw RankError
  ∨/(i<0)∨i≥k↑s: Throw IndexError
  rest←k↓s ⋄ c←Prod rest
  rest⍴(,⍵)[(c×(k↑s)⊥i)+⍳c]}

⍝ ∪: monadic unique; dyadic union
Union←{⍺ IsFunction 0: {((⍵⍳⍵)=⍳Len ⍵)/⍵},⍵
  a←,⍺ ⋄ a,(~(,⍵)∊a)/,⍵}

⍝ The scalar mathematics
Power←{⍺ IsFunction 0: {Math_E Utilities_scalar_power ⍵} NumericScalarMonadic ⍵
  ⍺ Utilities_scalar_power NumericScalarDyadic ⍵}
Logarithm←{⍺ IsFunction 0: Utilities_Log NumericScalarMonadic ⍵
  ⍺ {(Utilities_Log ⍵)÷Utilities_Log ⍺} NumericScalarDyadic ⍵}
CircleScalar←{k←⍺
  k=0: (1-⍵×⍵)*0.5
  k=1: Math_Sin ⍵
  k=2: Math_Cos ⍵
  k=3: Math_Tan ⍵
  k=4: (1+⍵×⍵)*0.5
  k=5: Math_Sinh ⍵
  k=6: Math_Cosh ⍵
  k=7: Math_Tanh ⍵
  k=¯1: Math_Asin ⍵
  k=¯2: Math_Acos ⍵
  k=¯3: Math_Atan ⍵
  k=¯4: ((⍵×⍵)-1)*0.5
  k=¯5: Math_Asinh ⍵
  k=¯6: Math_Acosh ⍵
  k=¯7: Math_Atanh ⍵
  Throw DomainError}
Circle←{⍺ IsFunction 0: {3.14159265358979323846×⍵} NumericScalarMonadic ⍵
  ⍺ CircleScalar NumericScalarDyadic ⍵}
Factorial←{(⍵<0)∨⍵≠⌊⍵: Throw DomainError ⋄ ×/1+⍳⍵}
Binomial←{⍺ IsFunction 0: Factorial NumericScalarMonadic ⍵
  ⍺ {⍺>⍵: 0 ⋄ (Factorial ⍵)÷(Factorial ⍺)×Factorial ⍵-⍺} NumericScalarDyadic ⍵}
Gcd←{⍺ IsFunction 0: Throw SyntaxError
  ⍺ {⍵=0: |⍺ ⋄ ⍵ ∇ ⍵|⍺} NumericScalarDyadic ⍵}
Lcm←{⍺ IsFunction 0: Throw SyntaxError
  ⍺ {g←⍺ Gcd ⍵ ⋄ g=0: 0 ⋄ |⍺×⍵÷g} NumericScalarDyadic ⍵}

⍝ ⊥ and ⊤: the value of ⍵ in the number system of ⍺, and its digits
BaseValue←{⍺ IsFunction 0: Throw SyntaxError
  a←,⍺ ⋄ w←,⍵
  (1≠Len a)∧(1≠Len w)∧(Len a)≠Len w: Throw LengthError
  n←(Len a)⌈Len w ⋄ a←n⍴a ⋄ w←n⍴w
  0 {⍵=n: ⍺ ⋄ (w[⍵]+⍺×a[⍵]) ∇ ⍵+1} 0}
RepScalar←{a←⍺ ⋄ R←(Len a)⍴0
  ⍵ {⍵<0: R ⋄ d←a[⍵] ⋄ r←d|⍺ ⋄ R[⍵]←r ⋄ (d {⍺=0: 0 ⋄ ⍵÷⍺} ⍺-r) ∇ ⍵-1} (Len a)-1}
Representation←{⍺ IsFunction 0: Throw SyntaxError
  a←,⍺ ⋄ 0=Rk ⍵: a RepScalar ⍵
  ((⍴⍺),⍴⍵)⍴,⍉Mix {a RepScalar ⍵}¨,⍵}
